/*
 * Resets the LobiManager recording flags isRec and hasRec to false when the component starts.
 */
using UnityEngine;

public class KamcordController : MonoBehaviour {
	
	public Sprite on,off;
	private GameObject button;
	// Use this for initialization
	void Start () {
		Garvevik.LobiManager.isRec = false;
		Garvevik.LobiManager.hasRec = false;
	}
	
	public static bool enableRec=false;
	void LateUpdate () {
	}
	
	void OnLevelWasLoaded(){
	}
}
