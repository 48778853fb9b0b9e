/*
 * Runs a six-step opening. head counts the step: step 0 fades the camera in, and steps 1 to 6 fade
 * in text1 to text6, with the background swapped at steps 3 and 5. Each text tween sends
 * Updatehandler and TextFadeOut to its own text object. That object's textcontroller later sends
 * AddLock and MoveHead to its controller object, so control passes back and forth one step at a
 * time. locked gates the fast-forward tap: MoveHead clears it, and the first tap or AddLock sets
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

public class OpeningMGR : MonoBehaviour
{
	/// <summary>
	/// Current step. Play and FastForward act only on the values 0 to 6, so any other value does
	/// nothing.
	/// </summary>
	int head = 0;
	public GameObject background;
	public GameObject background1;

	public GameObject text1;
	public GameObject text2;
	public GameObject text3;
	public GameObject text4;
	public GameObject text5;
	public GameObject text6;

	bool locked = true;




	void Start ()
	{
		TasteSound.SetBGM (BackGroundMusic.MainTheme);
		TasteSound.Load ();
		TasteSound.PlayBGM (BackGroundMusic.MainTheme, true);
		locked = false;
		head = 0;
		// Creates the camera fade overlay that CameraFadeFrom in FadeIn animates, so it must run
		// before Play.
		iTween.CameraFadeAdd ();
		Play ();
	}

	void Update ()
	{
		// distinguish touch or click
		if(locked == false){
			if (Input.GetMouseButtonDown (0)) 
			{
				locked = true;
				FastForward ();
			}
			// touchCount stays above zero for every frame a finger is down, so setting locked is
			// what limits this to one fast-forward per step.
			if(Input.touchCount > 0)
			{
				locked = true;
				FastForward ();
			}
		}

		if (Input.GetKeyDown (KeyCode.Escape)) 
		{
			TasteSound.PlaySE (SoundEffect.TapNo);
			// LoadNextScene runs 0.5 s later, after TapNo has started playing.
			Invoke ("LoadNextScene", 0.5f);
		}
	}

	public void FastForward()
	{
		// A zero-time tween from the current alpha to 1 shows the text at once and still fires
		// TextFadeOut, as the full fade would. At head 0 nothing matches, so the camera fade
		// cannot be skipped.
		if (head == 1) {
			iTween.Stop (text1);
			iTween.ValueTo (text1, iTween.Hash ("from", text1.GetComponent<Text> ().color.a, "to", 1.0f, "time", 0f, "EaseType", "linear", "onupdate", "Updatehandler", "oncomplete", "TextFadeOut"));
		}
		if (head == 2) {
			iTween.Stop (text2);
			iTween.ValueTo (text2, iTween.Hash ("from", text2.GetComponent<Text> ().color.a, "to", 1.0f, "time", 0f, "EaseType", "linear", "onupdate", "Updatehandler", "oncomplete", "TextFadeOut"));
		}
		if (head == 3) {
			iTween.Stop (text3);
			iTween.ValueTo (text3, iTween.Hash ("from", text3.GetComponent<Text> ().color.a, "to", 1.0f, "time", 0f, "EaseType", "linear", "onupdate", "Updatehandler", "oncomplete", "TextFadeOut"));
		}
		if (head == 4) {
			iTween.Stop (text4);
			iTween.ValueTo (text4, iTween.Hash ("from", text4.GetComponent<Text> ().color.a, "to", 1.0f, "time", 0f, "EaseType", "linear", "onupdate", "Updatehandler", "oncomplete", "TextFadeOut"));
		}
		if (head == 5) {
			iTween.Stop (text5);
			iTween.ValueTo (text5, iTween.Hash ("from", text5.GetComponent<Text> ().color.a, "to", 1.0f, "time", 0f, "EaseType", "linear", "onupdate", "Updatehandler", "oncomplete", "TextFadeOut"));
		}
		if (head == 6) {
			iTween.Stop (text6);
			iTween.ValueTo (text6, iTween.Hash ("from", text6.GetComponent<Text> ().color.a, "to", 1.0f, "time", 0f, "EaseType", "linear", "onupdate", "Updatehandler", "oncomplete", "TextFadeOut"));
		}
	}

	public void AddLock ()
	{
		locked = true;
	}

	public void FadeIn ()
	{
		iTween.CameraFadeFrom (iTween.Hash ("amount", 1.0f, "time", 0.5f, "oncomplete", "MoveHead", "oncompletetarget", this.gameObject));
	}

	public void LoadBackGround ()
	{
		// Loads the sprite named after the step, e.g. head 3 gives op_3_1 and head 5 gives op_5_1.
		background.GetComponent<Image> ().sprite = Resources.Load ("op_" + head.ToString () + "_1", typeof(Sprite)) as Sprite;
	}

	public void MoveHead ()
	{
		// Execution continues after LoadNextScene, so head becomes 7, which matches no branch in
		// Play.
		if (head == 6) {
			LoadNextScene ();
		}

		head++;
		locked = false;
		Play ();
	}

	public void LoadNextScene ()
	{
		// The first opening goes back to Title; a replay from the gallery goes to WorldSelect.
		bool played = DataController.IsPlayedOpening();
		DataController.UpdatePlayedOpening (true);
        TasteSocial.ReportAchievement(AchievementId.ViewOpening);
		if (!played) {
			Taste.LoadLevel ("Title");
		} else {
			Taste.LoadLevel ("WorldSelect");
		}
	}

	public void Play ()
	{
		if (head == 0) {
			FadeIn ();
		}

		if (head == 1) {
			iTween.ValueTo (text1, iTween.Hash ("from", 0f, "to", 1.0f, "time", 1.5f, "EaseType", "linear", "onupdate", "Updatehandler", "oncomplete", "TextFadeOut"));
		}

		if (head == 2) {
			iTween.ValueTo (text2, iTween.Hash ("from", 0f, "to", 1.0f, "time", 1.5f, "EaseType", "linear", "onupdate", "Updatehandler", "oncomplete", "TextFadeOut"));
		}

		if (head == 3) {
			background1.SetActive(false);
			LoadBackGround ();
			iTween.ValueTo (text3, iTween.Hash ("from", 0f, "to", 1.0f, "time", 1.5f, "EaseType", "linear", "onupdate", "Updatehandler", "oncomplete", "TextFadeOut"));
		}

		if (head == 4) {
			iTween.ValueTo (text4, iTween.Hash ("from", 0f, "to", 1.0f, "time", 1.5f, "EaseType", "linear", "onupdate", "Updatehandler", "oncomplete", "TextFadeOut"));
		}

		if (head == 5) {
			LoadBackGround ();			
			iTween.ValueTo (text5, iTween.Hash ("from", 0f, "to", 1.0f, "time", 1.5f, "EaseType", "linear", "onupdate", "Updatehandler", "oncomplete", "TextFadeOut"));
		}

		if (head == 6) {
			iTween.ValueTo (text6, iTween.Hash ("from", 0f, "to", 1.0f, "time", 1.5f, "EaseType", "linear", "onupdate", "Updatehandler", "oncomplete", "TextFadeOut"));
		}


	}
}
