/*
 * Holds three achievement flags indexed by AchievementType and, on Show, copies them onto the
 * Frame/Star1 to Star3 children before showing the dialog.
 */
using UnityEngine;

public class PauseDialogHandler : DialogHandler {

	bool[] achieved = new bool[3];
	
	public void SetAchievement(AchievementType type, bool star){
		achieved [(int)type] = star;
	}

	void Start () {
	}

	public override void Show(){
		GameObject[] stars = new GameObject[3];
		for(var i = 0;i < 3;i++){
			stars[i] = transform.FindChild ("Frame/Star" + (i + 1).ToString ()).gameObject;
		}
		for (var i = 0; i < 3; i++) {
			stars[i].GetComponent<AchievementStar>().isAchieved = achieved[i];
		}
		base.Show ();
	}

	void Update () {
	}
}
