/*
 * A two-page tutorial popup that restarts each page's animations when that page is shown.
 * ShowQuick always reopens on page 1 and resets tutorials 1 to 3. OnNextPage switches to page 2
 * and resets tutorials 4 and 5.
 */
using UnityEngine;


public class TutorialDialog : Popup {

	public GameObject page1;
	public GameObject page2;
	public Tutorial1 tutorial1;
	public Tutorial2 tutorial2;
	public Tutorial3 tutorial3;
	public Tutorial4 tutorial4;
	public Tutorial5 tutorial5;
	
	public override void ShowQuick (Popup parent, System.Action onClose = null)
	{
		page1.SetActive (true);
		page2.SetActive (false);

		tutorial1.Reset ();
		tutorial2.Reset ();
		tutorial3.Reset ();
		
		base.ShowQuick (parent, onClose);
	}
	
	public void OnNextPage()
	{
		TasteSound.PlaySE (SoundEffect.TapOk);
		page1.SetActive (false);
		page2.SetActive (true);

		tutorial4.Reset ();
		tutorial5.Reset ();
	}
}
