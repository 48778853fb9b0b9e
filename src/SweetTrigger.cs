/*
 * Invokes the registered actions when a collider with the target tag and layer enters the trigger,
 * then ignores further entries until coolingTime has passed; with a coolingTime of zero or less it
 * fires only once.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

public class SweetTrigger : MonoBehaviour {
	public string targetTag;
	public string targetLayer;
	public float coolingTime;

	bool isEnabled;

	int layer;

	UnityAction actions;

	void Awake(){
		isEnabled = true;
		// An unknown layer name yields -1, which no object's layer equals.
		layer = LayerMask.NameToLayer(targetLayer);
	}

	public void RegisterSweet(UnityAction action){
		actions += action;
	}

	public void UnregisterSweet(UnityAction action){
		actions -= action;
	}

	void OnTriggerEnter2D(Collider2D other){
		if (isEnabled && other.tag == targetTag && other.gameObject.layer == layer) {
			isEnabled = false;
			if (actions != null)
				actions ();
			if (coolingTime > 0)
				StartCoroutine (CoolDown (coolingTime));
		}
	}

	IEnumerator CoolDown(float coolingTime){
		yield return StartCoroutine(Taste.WaitForSeconds (coolingTime));
		isEnabled = true;
	}
}
