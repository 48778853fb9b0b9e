/*
 * Shows one stage's three achievement stars and its title image. It also stores world and stage,
 * so the confirm button loads that stage's scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageConfirmDialog : Popup {
	public Image star1;
	public Image star2;
	public Image star3;
	public Image title;
	public Image titleNum;

	public Sprite starOn;
	public Sprite starOff;
	public Sprite textNormal;
	public Sprite textHard;
	public Sprite[] stageNo;

	private int world;
	private int stage;

	public void Setup(int world, int stage) {
		this.world = world;
		this.stage = stage;
		int achieve = DataController.GetWorldAchieve (world);
		star1.sprite = (DataController.GetAchieveBit (achieve, stage, AchieveEnum.clear)) ? starOn : starOff;
		star2.sprite = (DataController.GetAchieveBit (achieve, stage, AchieveEnum.all_item_clear)) ? starOn : starOff;
		star3.sprite = (DataController.GetAchieveBit (achieve, stage, AchieveEnum.no_miss_clear)) ? starOn : starOff;
		// Stage codes carry the course in the tens digit and the number in the ones digit: 12
		// gives textNormal and stageNo[1], 23 gives textHard and stageNo[2]. Any tens digit other
		// than 1 picks textHard, and the ones digit must be between 1 and stageNo.Length.
		title.sprite = (stage / 10 == 1) ? textNormal : textHard;
		titleNum.sprite = stageNo [stage % 10 - 1];
	}

	public void OnStageConfirmClick()
	{
		TasteSound.PlaySE (SoundEffect.TapOkBig);
		Taste.LoadLevel(Taste.GetStageScene(world, stage));
	}

	public static void Show(Popup parent, StageConfirmDialog dialog, int world, int stage)
	{
		dialog.Setup(world, stage);
		Popup.Show (parent, dialog);
	}
}
