/*
 * Puts this object's renderer on the Effect sorting layer when it starts.
 */
using UnityEngine;

public class ParticleEffect : MonoBehaviour {
	
	void Start () {
		gameObject.GetComponent<Renderer> ().sortingLayerName = "Effect";
	}

	
	void Update () {
	
	}
}
