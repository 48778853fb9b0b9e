using UnityEngine;

/// <summary>
/// One instance per type: Instance returns the existing one, else the one in the scene, else a new object with T.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour {
	protected static T instance;

	public static T Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType<T>();
				if (instance == null) {
					instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
			}
			return instance;
		}
	}
}
