/*
 * Builds one world's stage menu from saved data. It loads sprites by world number, sets nine star
 * icons and three buttons for the normal stages 11 to 13 and for the hard stages 21 to 23, and
 * fills in the next-world requirement. Show runs Setup before opening the popup, so world is
 * stored before any stage handler can fire. Each handler passes its fixed stage code, together
 * with that world, to StageConfirmDialog.Show.
 */
using UnityEngine;
using UnityEngine.UI;
using System;


public class StageSelectDialog : Popup {
	public StageConfirmDialog stageConfirm;
	public Image title;
	public Image background;
	public Image[] normalStars;
	public Image[] hardStars;
	public GameObject nextWorldPanel;
	public Text nextWorldInfo;
	public GameObject checkStage3;
	public GameObject checkStar;
	public Sprite stageOn;
	public Sprite stageOff;
	public Button[] normalStages;
	public Button[] hardStages;

	private int world;

	private void Setup(int world) {
		this.world = world;
		// Sprites are looked up in Resources by name: world 2 loads world_tex_2 and world_2, and a
		// missing asset gives null.
		title.sprite = Resources.Load<Sprite> (string.Format("world_tex_{0}", world));
		background.sprite = Resources.Load<Sprite> (string.Format ("world_{0}", world));
		var afterSprite = Resources.Load<Sprite> ("achievement_after");
		var beforeSprite = Resources.Load<Sprite> ("achievement_before");
		int achieve = DataController.GetWorldAchieve (world);
		for (int s = 11; s <= 13; ++s) {
			// Each stage owns three star slots: s = 12 gives p = 3, so slots 3, 4 and 5. The star
			// arrays therefore need at least nine entries and the stage button arrays at least
			// three.
			int p = (s % 10 - 1) * 3;
			normalStars [p].sprite = (DataController.GetAchieveBit (achieve, s, AchieveEnum.clear)) ? afterSprite : beforeSprite;
			normalStars [p + 1].sprite = (DataController.GetAchieveBit (achieve, s, AchieveEnum.all_item_clear)) ? afterSprite : beforeSprite;
			normalStars [p + 2].sprite = (DataController.GetAchieveBit (achieve, s, AchieveEnum.no_miss_clear)) ? afterSprite : beforeSprite;
			var status = DataController.GetStageStatus(world, s);
			SetupButton(normalStages[s % 10 - 1], status, stageOn, stageOff, true);
		}
		for (int s = 21; s <= 23; ++s) {
			// Hard stages use the same slot math, so stage 21 fills hardStars 0 to 2 and
			// hardStages[0].
			int p = (s % 10 - 1) * 3;
			hardStars [p].sprite = (DataController.GetAchieveBit (achieve, s, AchieveEnum.clear)) ? afterSprite : beforeSprite;
			hardStars [p + 1].sprite = (DataController.GetAchieveBit (achieve, s, AchieveEnum.all_item_clear)) ? afterSprite : beforeSprite;
			hardStars [p + 2].sprite = (DataController.GetAchieveBit (achieve, s, AchieveEnum.no_miss_clear)) ? afterSprite : beforeSprite;
			var status = DataController.GetStageStatus(world, s);
			SetupButton(hardStages[s % 10 - 1], status, stageOn, stageOff, true);
		}
		
		// Worlds before the last show the next-world panel; the star need and check marks are
		// still set for the last world.
		nextWorldPanel.SetActive (world < Taste.WorldCount);
		int needed = DataController.GetUnlockNextWorldStar (world);
		// earned is counted from the same achieve value used for the stars; checkStar turns on
		// once earned reaches needed, for example 7 earned against 6 needed.
		int earned = DataController.CountWorldStar (achieve);
		nextWorldInfo.text = needed.ToString ();
		checkStar.SetActive (earned >= needed);
		checkStage3.SetActive (DataController.IsClearedStep (achieve, 3));
	}

	/// <summary>
	/// The six handlers differ only in the stage code they pass.
	/// </summary>
	public void OnStage11()
	{
		TasteSound.PlaySE (SoundEffect.TapOk);
		StageConfirmDialog.Show (this, stageConfirm, world, 11);
	}

	public void OnStage12()
	{
		TasteSound.PlaySE (SoundEffect.TapOk);
		StageConfirmDialog.Show (this, stageConfirm, world, 12);
	}

	public void OnStage13()
	{
		TasteSound.PlaySE (SoundEffect.TapOk);
		StageConfirmDialog.Show (this, stageConfirm, world, 13);
	}

	public void OnStage21()
	{
		TasteSound.PlaySE (SoundEffect.TapOk);
		StageConfirmDialog.Show (this, stageConfirm, world, 21);
	}

	public void OnStage22()
	{
		TasteSound.PlaySE (SoundEffect.TapOk);
		StageConfirmDialog.Show (this, stageConfirm, world, 22);
	}

	public void OnStage23()
	{
		TasteSound.PlaySE (SoundEffect.TapOk);
		StageConfirmDialog.Show (this, stageConfirm, world, 23);
	}

	public static void Show(Popup parent, StageSelectDialog dialog, int world, Action onClose=null)
	{
		dialog.Setup (world);
		Popup.Show (parent, dialog, onClose);
	}
}
