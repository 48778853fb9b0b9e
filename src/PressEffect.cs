using UnityEngine;

/// <summary>
/// The press look of a button: positive buttons confirm, negative ones cancel or refuse.
/// </summary>
public class PressEffect : MonoBehaviour {
	public ButtonType buttonType;
}
