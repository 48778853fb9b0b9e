/*
 * Loops a hint animation. After Reset, the object follows a five-point path, then the arrow and
 * object fade in, and both fade out after a one second delay. The object then moves back to pos,
 * fades in, and the path repeats. Each step starts from the previous tween's oncomplete method
 * name, so renaming any of these methods breaks the loop.
 */
using UnityEngine;


public class Tutorial1 : MonoBehaviour {

	public GameObject arrow;
	Vector3 pos;

	void Start () {
		pos = new Vector3 (-75, -60, 0);
		iTween.FadeTo (arrow.gameObject, 0, 0);

		movepath = new Vector3[5];
		movepath [0].Set (-75, -60, 0);
		movepath [1].Set (-50, -30, 0);
		movepath [2].Set (-30, -15, 0);
		movepath [3].Set (0, 0, 0);
		movepath [4].Set (25, 20, 0);
		Reset ();
	}

	public void Reset(){
		// Stopping the running tweens first halts the earlier oncomplete chain before the object
		// jumps back to pos.
		iTween.Stop (gameObject);
		gameObject.transform.localPosition = pos;
		iTween.FadeTo (gameObject, 1f, 0);
		iTween.FadeTo (arrow, 0f, 0);
		Taste.DelayCall(() => MovePath(), 1f);
	}


	void PlayerFadeOut(){
		iTween.FadeTo (arrow, iTween.Hash( "alpha",0 , "time", 0.5f, "delay", 1, "easetype", iTween.EaseType.easeOutSine ));
		iTween.FadeTo(gameObject, iTween.Hash ("alpha", 0, "time", 0.5f,"delay", 1, "easetype", iTween.EaseType.easeOutSine, "oncomplete", "PlayerResetPos" ));
	}

	void PlayerResetPos(){
		iTween.MoveTo(gameObject, iTween.Hash("position", pos, "islocal", true, "oncomplete", "PlayerFadeIn"));
	}

	void PlayerFadeIn(){
		iTween.FadeTo(gameObject, iTween.Hash("alpha", 1, "time", 0.5f, "easetype", iTween.EaseType.easeOutSine, "oncomplete", "MovePath"));
	}

	Vector3[] movepath;

	void MovePath(){
		// movepath[0] equals pos, so with movetopath false the move starts straight on the path
		// with no lead-in curve.
		iTween.MoveTo(gameObject, iTween.Hash("path", movepath, "time", 2, "movetopath", false, "islocal", true, "easetype", iTween.EaseType.easeOutSine, "oncomplete", "FadeIn" ) );
	}

	void FadeIn(){
		iTween.FadeTo (arrow, iTween.Hash( "alpha",1 , "time", 0.5f, "easetype", iTween.EaseType.easeOutSine ));
		iTween.FadeTo(gameObject, iTween.Hash("alpha", 1, "time", 0.5f,  "oncomplete", "PlayerFadeOut"));
	}
}
