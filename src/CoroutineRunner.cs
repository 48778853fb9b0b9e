using UnityEngine;

/// <summary>
/// An empty script that a temporary object carries to run a coroutine; the base MonoBehaviour can't be added.
/// </summary>
public class CoroutineRunner : MonoBehaviour {
}
