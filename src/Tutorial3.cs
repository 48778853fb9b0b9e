/*
 * Loops a longer hint made of five chained moves: a zigzag path, a straight move to pos1, a short
 * path, a straight move to pos2 and a final path. After that, the arrow appears and the object is
 * hidden; after a one second delay both fade out, the object returns to pos, fades in, and the
 * cycle restarts. Each move is set by speed rather than duration, so a longer move takes more
 * time. Every step is started by the previous tween's oncomplete method name.
 */
using UnityEngine;


public class Tutorial3 : MonoBehaviour {
	
	public GameObject arrow;
	Vector3 pos;
	Vector3 pos1;
	Vector3 pos2;
	Vector3[] movepath_1;
	Vector3[] movepath_3;
	Vector3[] movepath_5;

	void Start () {
		pos = new Vector3 (-210, -40, 0);
		iTween.FadeTo (arrow, 0, 0);

		movepath_1 = new Vector3[7];
		movepath_1[0].Set(-210, -40, 0);
		movepath_1[1].Set(-180, 10, 0);
		movepath_1[2].Set(-150, -40, 0);
		movepath_1[3].Set(-120, -5, 0);
		movepath_1[4].Set(-90, 10, 0);
		movepath_1[5].Set(-60, -40, 0);
		movepath_1[6].Set(-30, 10, 0);

		// pos1 and pos2 equal the first points of movepath_3 and movepath_5, so each straight move
		// ends where the next path begins.
		pos1.Set (-5, -30, 0);

		movepath_3 = new Vector3[2];
		movepath_3[0].Set(-5, -30, 0);
		movepath_3[1].Set(40, 35, 0);

		pos2.Set (50, -5, 0);

		movepath_5 = new Vector3[4];
		movepath_5[0].Set(50, -5, 0);
		movepath_5[1].Set(80, 35, 0);
		movepath_5[2].Set(120, -5, 0);
		movepath_5[3].Set(150, 35, 0);

		Reset ();
	}
	
	public void Reset(){
		iTween.Stop (gameObject);
		gameObject.transform.localPosition = pos;
		iTween.FadeTo (gameObject, 1f, 0);
		iTween.FadeTo (arrow, 0, 0);

		Taste.DelayCall(() => MovePath_1(), 1f);
	}
	
	
	void PlayerFadeOut(){
		iTween.FadeTo (arrow, iTween.Hash("alpha",0 ,"delay", 1 ,"time", 0.5f,  "easetype", iTween.EaseType.easeOutSine ));
		iTween.FadeTo(gameObject, iTween.Hash ("alpha", 0, "delay", 1, "time", 0.5f,  "easetype", iTween.EaseType.easeOutSine, "oncomplete", "PlayerResetPos"));

	}
	
	void PlayerResetPos(){
		iTween.MoveTo(gameObject, iTween.Hash("position", pos, "islocal", true, "oncomplete", "PlayerFadeIn"));
	}
	
	void PlayerFadeIn(){
		iTween.FadeTo(gameObject, iTween.Hash("alpha", 1, "time", 0.5f, "easetype", iTween.EaseType.easeOutSine, "oncomplete", "MovePath_1"));
	}

	void MovePath_1(){
		iTween.MoveTo(gameObject, iTween.Hash("path", movepath_1, "movetopath", false, "speed", 200f, "islocal", true, "easetype", iTween.EaseType.easeOutSine, "oncomplete", "MovePath_2" ) );
	}

	void MovePath_2(){
		// The move from the zigzag's end at (-30, 10) to pos1 covers about 47 units, so at speed
		// 150 it takes about 0.31 seconds.
		iTween.MoveTo(gameObject, iTween.Hash("position", pos1, "movetopath", false, "speed", 150f, "islocal", true, "easetype", iTween.EaseType.easeOutSine, "oncomplete", "MovePath_3" ) );
	}
	
	void MovePath_3(){
		// At speed 350, the 79-unit segment from (-5, -30) to (40, 35) takes about 0.23 seconds.
		iTween.MoveTo(gameObject, iTween.Hash("path", movepath_3, "movetopath", false, "speed", 350f, "islocal", true, "easetype", iTween.EaseType.easeOutSine, "oncomplete", "MovePath_4" ) );
	}
	
	void MovePath_4(){
		iTween.MoveTo(gameObject, iTween.Hash("position", pos2, "movetopath", false, "speed", 300f, "islocal", true, "easetype", iTween.EaseType.easeOutSine, "oncomplete", "MovePath_5" ) );
	}

	void MovePath_5(){
		iTween.MoveTo(gameObject, iTween.Hash("path", movepath_5, "movetopath", false, "speed", 200f, "islocal", true,"easetype", iTween.EaseType.easeOutSine, "oncomplete", "FadeIn"));
	}
	
	void FadeIn(){
		// Both fades use time 0, so the arrow appears and the object vanishes at once;
		// PlayerFadeOut then waits its one second delay.
		iTween.FadeTo (arrow, iTween.Hash("alpha",1 ,"time", 0, "easetype", iTween.EaseType.easeOutSine ));
		iTween.FadeTo(gameObject, iTween.Hash("alpha", 0,"time", 0,  "oncomplete", "PlayerFadeOut"));
	}
}
