/*
 * Runs the same loop as Tutorial1 with its own start point and a four-point path. It waits one
 * second, moves along the path for two seconds, fades the arrow and object in, fades both out
 * after a one second delay, returns to pos, fades in and repeats. Each step is started by the
 * previous tween's oncomplete method name, so these method names must stay as they are.
 */
using UnityEngine;


public class Tutorial2 : MonoBehaviour {
	public GameObject arrow;
	Vector3 pos;

	void Start () {
		pos = new Vector3 (-65, 70, 0);
		iTween.FadeTo (arrow, 0, 0);
		
		movepath = new Vector3[4];
		// The first point equals pos, so the path starts where Reset placed the object.
		movepath [0].Set (-65, 70, 0);
		movepath [1].Set (-48, 55, 0);
		movepath [2].Set (-38, 25, 0);
		movepath [3].Set (-20, -20, 0);
		// Reset reads pos, and its delayed call uses movepath, so both are assigned first.
		Reset();
	}
	
	public void Reset(){
		iTween.Stop (gameObject);
		gameObject.transform.localPosition = pos;
		iTween.FadeTo (gameObject, 1f, 0);
		iTween.FadeTo (arrow, 0f, 0);

		Taste.DelayCall(() => MovePath(), 1f);
	}
	
	
	void PlayerFadeOut(){
		iTween.FadeTo (arrow, iTween.Hash( "alpha",0 , "time", 0.5f, "delay", 1, "easetype", iTween.EaseType.easeOutSine ));
		iTween.FadeTo(gameObject, iTween.Hash ("alpha", 0, "time", 0.5f, "delay", 1, "easetype", iTween.EaseType.easeOutSine, "oncomplete", "PlayerResetPos" ));
	}
	
	void PlayerResetPos(){
		iTween.MoveTo(gameObject, iTween.Hash("position", pos, "islocal", true, "oncomplete", "PlayerFadeIn"));
	}
	
	void PlayerFadeIn(){
		iTween.FadeTo(gameObject, iTween.Hash("alpha", 1, "time", 0.5f, "easetype", iTween.EaseType.easeOutSine, "oncomplete", "MovePath"));
	}
	
	Vector3[] movepath;
	void MovePath(){
		iTween.MoveTo(gameObject, iTween.Hash("path", movepath, "time", 2, "movetopath", false, "islocal", true, "easetype", iTween.EaseType.easeOutSine, "oncomplete", "FadeIn" ) );
	}
	
	void FadeIn(){
		iTween.FadeTo (arrow, iTween.Hash( "alpha",1 , "time", 0.5f, "easetype", iTween.EaseType.easeOutSine ));
		iTween.FadeTo(gameObject, iTween.Hash("alpha", 1, "time", 0.5f, "oncomplete", "PlayerFadeOut"));
	}
}
