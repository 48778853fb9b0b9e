/// <summary>
/// Contract for types exposing a parameterless Init method.
/// </summary>
public interface IInitializable
{
    void Init();
}
