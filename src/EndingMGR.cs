/*
 * Plays the game's ending as a scripted sequence of sixteen text fades over a changing background.
 * Start sets up the ending music and a camera fade, then calls Play. Each finished step leads to
 * MoveHead, which advances head and calls Play again. The camera fade's completion drives the
 * first step, and the text tweens name TextFadeOut as their completion handler. When the ending
 * has been opened before, a click or touch completes the current text at once, and Escape leaves
 * early for WorldSelect. After step 16 it records the ending as played and returns to Title.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndingMGR : MonoBehaviour {

	/// <summary>
	/// Current step of the sequence: 0 is the opening camera fade, 1 to 16 select text1 to text16,
	/// and MoveHead ends the scene once it is 16.
	/// </summary>
	int head;

	public GameObject background;
	public GameObject text1;
	public GameObject text2;
	public GameObject text3;
	public GameObject text4;
	public GameObject text5;
	public GameObject text6;
	public GameObject text7;
	public GameObject text8;
	public GameObject text9;
	public GameObject text10;
	public GameObject text11;
	public GameObject text12;
	public GameObject text13;
	public GameObject text14;
	public GameObject text15;
	public GameObject text16;

	/// <summary>
	/// Gates fast-forward input. It is cleared when a step begins (Start, MoveHead) and set by the
	/// first click or touch, or by AddLock, so one press skips at most one step.
	/// </summary>
	private bool locked = true;

	void Start(){
		TasteSound.SetBGM(new BackGroundMusic[]{ BackGroundMusic.Ending });
		TasteSound.Load();
		// The music starts one second after the scene loads, while the visual sequence starts at
		// once below.
		Invoke("PlayBGMDelay",1.0f);
		locked = false;
		head = 0;
		background.GetComponent<Image> ().sprite = Resources.Load ("ed_1_1", typeof(Sprite)) as Sprite;
		// Creates the camera fade overlay that FadeIn later animates with CameraFadeFrom; it must
		// exist before Play reaches FadeIn.
		iTween.CameraFadeAdd ();
		Play ();
	}

	void PlayBGMDelay(){
		TasteSound.PlayBGM (BackGroundMusic.Ending, true);
	}

	void Update(){
		// Skipping is only offered once the ending has been opened before. Locking at once stops a
		// held touch, which keeps touchCount above zero, from fast-forwarding again on later
		// frames.
		if (!locked && DataController.IsOpenedEnding()) {
			if (Input.GetMouseButtonDown (0)) {
				locked = true;
				FastForward ();
			}
			if (Input.touchCount > 0) {
				locked = true;
				FastForward ();
			}
		}
		// Unlike the skip, Escape ignores locked. It goes to WorldSelect without the PlayedEnding
		// and achievement steps that MoveHead runs after step 16.
		if(DataController.IsOpenedEnding() && Input.GetKeyDown( KeyCode.Escape ) ){
			TasteSound.PlaySE(SoundEffect.TapNo);
			LoadNextScene();
		}
	}

	/// <summary>
	/// Lets other code block fast-forward until MoveHead next clears the lock.
	/// </summary>
	public void AddLock(){
		locked = true;
	}

	/// <summary>
	/// Stops the running tween on the current text and starts a zero-length one ending at alpha 1
	/// with the same handlers, so the text shows fully and its completion handler runs at once. At
	/// head 0, the camera fade, nothing matches and the call does nothing.
	/// </summary>
	public void FastForward(){
		if (head == 1) { 
			iTween.Stop( text1 );
			iTween.ValueTo( text1, iTween.Hash("from", text1.GetComponent<Text>().color.a, "to", 1.0f, "time", 0.0f, "EaseType","linear", "onupdate" , "Updatehandler" ,"oncomplete", "TextFadeOut") );
		}
		if (head == 2) { 
			iTween.Stop( text2 );
			iTween.ValueTo( text2, iTween.Hash("from", text1.GetComponent<Text>().color.a, "to", 1.0f, "time", 0.0f, "EaseType","linear", "onupdate" , "Updatehandler" ,"oncomplete", "TextFadeOut") );
		}
		if (head == 3) { 
			iTween.Stop( text3 );
			iTween.ValueTo( text3, iTween.Hash("from", text1.GetComponent<Text>().color.a, "to", 1.0f, "time", 0.0f, "EaseType","linear", "onupdate" , "Updatehandler" ,"oncomplete", "TextFadeOut") );
		}
		if (head == 4) { 
			iTween.Stop( text4 );
			iTween.ValueTo( text4, iTween.Hash("from", text1.GetComponent<Text>().color.a, "to", 1.0f, "time", 0.0f, "EaseType","linear", "onupdate" , "Updatehandler" ,"oncomplete", "TextFadeOut") );
		}
		if (head == 5) { 
			iTween.Stop( text5 );
			iTween.ValueTo( text5, iTween.Hash("from", text1.GetComponent<Text>().color.a, "to", 1.0f, "time", 0.0f, "EaseType","linear", "onupdate" , "Updatehandler" ,"oncomplete", "TextFadeOut") );
		}
		if (head == 6) { 
			iTween.Stop( text6 );
			iTween.ValueTo( text6, iTween.Hash("from", text1.GetComponent<Text>().color.a, "to", 1.0f, "time", 0.0f, "EaseType","linear", "onupdate" , "Updatehandler" ,"oncomplete", "TextFadeOut") );
		}
		if (head == 7) { 
			iTween.Stop( text7 );
			iTween.ValueTo( text7, iTween.Hash("from", text1.GetComponent<Text>().color.a, "to", 1.0f, "time", 0.0f, "EaseType","linear", "onupdate" , "Updatehandler" ,"oncomplete", "TextFadeOut") );
		}
		if (head == 8) { 
			iTween.Stop( text8 );
			iTween.ValueTo( text8, iTween.Hash("from", text1.GetComponent<Text>().color.a, "to", 1.0f, "time", 0.0f, "EaseType","linear", "onupdate" , "Updatehandler" ,"oncomplete", "TextFadeOut") );
		}
		if (head == 9) { 
			iTween.Stop( text9 );
			iTween.ValueTo( text9, iTween.Hash("from", text1.GetComponent<Text>().color.a, "to", 1.0f, "time", 0.0f, "EaseType","linear", "onupdate" , "Updatehandler" ,"oncomplete", "TextFadeOut") );
		}
		if (head == 10) { 
			iTween.Stop( text10 );
			iTween.ValueTo( text10, iTween.Hash("from", text1.GetComponent<Text>().color.a, "to", 1.0f, "time", 0.0f, "EaseType","linear", "onupdate" , "Updatehandler" ,"oncomplete", "TextFadeOut") );
		}
		if (head == 11) { 
			iTween.Stop( text11 );
			iTween.ValueTo( text11, iTween.Hash("from", text1.GetComponent<Text>().color.a, "to", 1.0f, "time", 0.0f, "EaseType","linear", "onupdate" , "Updatehandler" ,"oncomplete", "TextFadeOut") );
		}
		if (head == 12) { 
			iTween.Stop( text12 );
			iTween.ValueTo( text12, iTween.Hash("from", text1.GetComponent<Text>().color.a, "to", 1.0f, "time", 0.0f, "EaseType","linear", "onupdate" , "Updatehandler" ,"oncomplete", "TextFadeOut") );
		}
		if (head == 13) { 
			iTween.Stop( text13 );
			iTween.ValueTo( text13, iTween.Hash("from", text1.GetComponent<Text>().color.a, "to", 1.0f, "time", 0.0f, "EaseType","linear", "onupdate" , "Updatehandler" ,"oncomplete", "TextFadeOut") );
		}
		if (head == 14) { 
			iTween.Stop( text14 );
			iTween.ValueTo( text14, iTween.Hash("from", text1.GetComponent<Text>().color.a, "to", 1.0f, "time", 0.0f, "EaseType","linear", "onupdate" , "Updatehandler" ,"oncomplete", "TextFadeOut") );
		}
		if (head == 15) { 
			iTween.Stop( text15 );
			iTween.ValueTo( text15, iTween.Hash("from", text1.GetComponent<Text>().color.a, "to", 1.0f, "time", 0.0f, "EaseType","linear", "onupdate" , "Updatehandler" ,"oncomplete", "TextFadeOut") );
		}
		if (head == 16) { 
			iTween.Stop( text16 );
			iTween.ValueTo( text16, iTween.Hash("from", text1.GetComponent<Text>().color.a, "to", 1.0f, "time", 0.0f, "EaseType","linear", "onupdate" , "Updatehandler" ,"oncomplete", "TextFadeOut") );
		}
	}

	/// <summary>
	/// Fades the camera from fully covered over 0.5 s. Naming this object as oncompletetarget makes
	/// MoveHead run here, which moves head from 0 to 1 and starts the first text.
	/// </summary>
	public void FadeIn(){
		iTween.CameraFadeFrom( iTween.Hash( "amount", 1f, "time", 0.5f, "oncomplete", "MoveHead", "oncompletetarget", this.gameObject ) );
	}

	public void LoadBackGround(int num){
		// For example, num 2 loads "ed_2_1" from Resources; a missing sprite leaves null on the
		// Image.
		background.GetComponent<Image> ().sprite = Resources.Load ("ed_"+num.ToString()+"_1", typeof(Sprite)) as Sprite;
	}

	public void MoveHead(){
		// The last step (text16) has finished, so the ending counts as seen: it is recorded, the
		// achievement is reported, and the scene changes instead of advancing.
		if (head == 16) {
			DataController.PlayedEnding ();
			TasteSocial.ReportAchievement (AchievementId.ViewEnding);
			TasteSound.FadeOutBGM(0.6f);
			Taste.LoadLevel ("Title");
			return;
		}
		head++;
		// Reopens input for the new step before Play starts its tween.
		locked = false;
		Play ();
	}

	public void LoadNextScene(){
		TasteSound.FadeOutBGM(0.6f);
		Taste.LoadLevel("WorldSelect");
	}

	/// <summary>
	/// Chooses the step's action from head: step 0 fades the camera, steps 1 to 16 tween their
	/// text's value from 0 to 1 over 2 s, and steps 5 and 10 first switch the background to set 2
	/// and set 3.
	/// </summary>
	public void Play(){
		if (head == 0) {
			FadeIn ();
		}
		if (head == 1) { 
			// With no target given, iTween sends the onupdate and oncomplete messages to the text
			// object itself, not to this manager.
			iTween.ValueTo( text1, iTween.Hash("from", 0.0f, "to", 1.0f, "time", 2.0f, "EaseType","linear", "onupdate" , "Updatehandler" ,"oncomplete", "TextFadeOut") );
		}
		if (head == 2) { 
			iTween.ValueTo( text2, iTween.Hash("from", 0.0f, "to", 1.0f, "time", 2.0f, "EaseType","linear", "onupdate" , "Updatehandler" ,"oncomplete", "TextFadeOut") );
		}
		if (head == 3) { 
			iTween.ValueTo( text3, iTween.Hash("from", 0.0f, "to", 1.0f, "time", 2.0f, "EaseType","linear", "onupdate" , "Updatehandler" ,"oncomplete", "TextFadeOut") );
		}
		if (head == 4) { 
			iTween.ValueTo( text4, iTween.Hash("from", 0.0f, "to", 1.0f, "time", 2.0f, "EaseType","linear", "onupdate" , "Updatehandler" ,"oncomplete", "TextFadeOut") );
		}
		if (head == 5) { 
			LoadBackGround( 2 );
			iTween.ValueTo( text5, iTween.Hash("from", 0.0f, "to", 1.0f, "time", 2.0f, "EaseType","linear", "onupdate" , "Updatehandler" ,"oncomplete", "TextFadeOut") );
		}
		if (head == 6) { 
			iTween.ValueTo( text6, iTween.Hash("from", 0.0f, "to", 1.0f, "time", 2.0f, "EaseType","linear", "onupdate" , "Updatehandler" ,"oncomplete", "TextFadeOut") );
		}
		if (head == 7) { 
			iTween.ValueTo( text7, iTween.Hash("from", 0.0f, "to", 1.0f, "time", 2.0f, "EaseType","linear", "onupdate" , "Updatehandler" ,"oncomplete", "TextFadeOut") );
		}
		if (head == 8) { 
			iTween.ValueTo( text8, iTween.Hash("from", 0.0f, "to", 1.0f, "time", 2.0f, "EaseType","linear", "onupdate" , "Updatehandler" ,"oncomplete", "TextFadeOut") );
		}
		if (head == 9) { 
			iTween.ValueTo( text9, iTween.Hash("from", 0.0f, "to", 1.0f, "time", 2.0f, "EaseType","linear", "onupdate" , "Updatehandler" ,"oncomplete", "TextFadeOut") );
		}
		if (head == 10) {
			LoadBackGround( 3 );
			iTween.ValueTo( text10, iTween.Hash("from", 0.0f, "to", 1.0f, "time", 2.0f, "EaseType","linear", "onupdate" , "Updatehandler" ,"oncomplete", "TextFadeOut") );
		}
		if (head == 11) { 
			iTween.ValueTo( text11, iTween.Hash("from", 0.0f, "to", 1.0f, "time", 2.0f, "EaseType","linear", "onupdate" , "Updatehandler" ,"oncomplete", "TextFadeOut") );
		}
		if (head == 12) { 
			iTween.ValueTo( text12, iTween.Hash("from", 0.0f, "to", 1.0f, "time", 2.0f, "EaseType","linear", "onupdate" , "Updatehandler" ,"oncomplete", "TextFadeOut") );
		}
		if (head == 13) { 
			iTween.ValueTo( text13, iTween.Hash("from", 0.0f, "to", 1.0f, "time", 2.0f, "EaseType","linear", "onupdate" , "Updatehandler" ,"oncomplete", "TextFadeOut") );
		}
		if (head == 14) { 
			iTween.ValueTo( text14, iTween.Hash("from", 0.0f, "to", 1.0f, "time", 2.0f, "EaseType","linear", "onupdate" , "Updatehandler" ,"oncomplete", "TextFadeOut") );
		}
		if (head == 15) { 
			iTween.ValueTo( text15, iTween.Hash("from", 0.0f, "to", 1.0f, "time", 2.0f, "EaseType","linear", "onupdate" , "Updatehandler" ,"oncomplete", "TextFadeOut") );
		}
		if (head == 16) { 
			iTween.ValueTo( text16, iTween.Hash("from", 0.0f, "to", 1.0f, "time", 2.0f, "EaseType","linear", "onupdate" , "Updatehandler" ,"oncomplete", "TextFadeOut") );
		}
	}
}
