/*
 * Shows a sprite as a balloon that fades in over 0.3 s, stays 2 s, fades out over 0.3 s and then
 * calls the callback given to Show. Start makes it transparent at once, and iTween calls OnShowEnd
 * on this object when the fade-out finishes.
 */
using UnityEngine;
using System;
using System.Collections;

public class BaloonController : MonoBehaviour {
	private Action endShow;

	// Use this for initialization
	void Start() {
		iTween.FadeTo(gameObject, iTween.Hash("alpha", 0f, "time", 0f));
	}

	public void Show(Sprite sprite, Action endCallback) {
		// A second Show before the fade-out ends replaces the stored callback, so only the latest
		// one is called.
		endShow = endCallback;
		gameObject.GetComponent<SpriteRenderer>().sprite = sprite;
		StartCoroutine(ShowBaloon());
	}

	private IEnumerator ShowBaloon() {
		iTween.FadeTo(gameObject, iTween.Hash("alpha", 1f, "time", 0.3f));
		yield return StartCoroutine(Taste.WaitForSeconds(2.0f));
		iTween.FadeTo(gameObject,
		              iTween.Hash("alpha", 0f, "time", 0.3f, "oncomplete", "OnShowEnd", "oncompletetarget", gameObject));
	}

	private void OnShowEnd() {
		endShow();
	}
}
