namespace Garvevik
{
    /// <summary>
    /// Runs the framework's coroutines; kept across scene loads.
    /// </summary>
    public class GarvevikSystem : SingletonMonoBehaviour<GarvevikSystem>
    {
        void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }
    }
}
