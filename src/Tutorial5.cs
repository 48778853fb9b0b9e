/*
 * Loops a hint with no arrow. The object crosses a nine-point zigzag in four seconds at a linear
 * pace, fades out over half a second with no delay, returns to pos, fades back in and repeats.
 * Each step is started by the previous tween's oncomplete method name. Reset stops any running
 * tween, restores pos and full opacity, and waits one second before the first pass.
 */
using UnityEngine;


public class Tutorial5 : MonoBehaviour {
	
	Vector3 pos;
	
	void Start () {
		pos = new Vector3 (-90, 10, 0);

		movepath = new Vector3[9];
		movepath [0].Set (-90, 10, 0);
		movepath [1].Set (-70, -45, 0);
		movepath [2].Set (-50, 10, 0);
		movepath [3].Set (-30, -35, 0);
		movepath [4].Set (-10, 10, 0);
		movepath [5].Set (10, -35, 0);
		movepath [6].Set (30, 10, 0);
		movepath [7].Set (50, -35, 0);
		movepath [8].Set (70, 10, 0);

		Reset ();
	}

	public void Reset(){
		iTween.Stop (gameObject);
		gameObject.transform.localPosition = pos;
		iTween.FadeTo (gameObject, 1f, 0);

		Taste.DelayCall(() => MovePath(), 1f);
	}
	
	Vector3[] movepath;
	void MovePath(){
		iTween.MoveTo(gameObject, iTween.Hash("path", movepath, "time", 4, "movetopath", false, "islocal", true, "EaseType", "linear", "oncomplete", "PlayerFadeOut" ) );
	}


	void PlayerFadeOut(){
		iTween.FadeTo(gameObject, iTween.Hash("alpha", 0, "time", 0.5f, "EaseType", "linear", "oncomplete", "PlayerResetPos"));
	}

	void PlayerResetPos(){
		iTween.MoveTo(gameObject, iTween.Hash("position", pos, "islocal", true, "oncomplete", "PlayerFadeIn"));
	}
	
	void PlayerFadeIn(){
		iTween.FadeTo(gameObject, iTween.Hash("alpha", 1, "time", 0.5f, "easetype", iTween.EaseType.easeOutSine, "oncomplete", "MovePath"));
	}
}
