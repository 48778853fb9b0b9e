/*
 * Sets up the gallery menu from saved progress when it starts, and turns button taps into a tap
 * sound plus a child popup or a scene load. The ending button depends on
 * DataController.IsOpenedEnding. Each image button and its lock text depend on that image's piece
 * count, passed to the inherited SetupButton and SetupText helpers.
 */
using UnityEngine;
using UnityEngine.UI;

public class GalleryDialog : Popup {
	public GalleryImageDialog image1Dialog;
	public GalleryImageDialog image2Dialog;

	public Button ed;
	public Button image1;
	public Button image2;
	public Text lockImage1;
	public Text lockImage2;

	public Sprite disabledButton;
	public Sprite endingButton;

	public Sprite galleryButtonOff;
	public Sprite galleryButtonImage1;
	public Sprite galleryButtonImage2;

	protected override void Start ()
	{
		base.Start ();

		SetupButton (ed, DataController.IsOpenedEnding (), endingButton, disabledButton, true);

		// Image 1 counts as unlocked only when its piece count is exactly 9, so a count of 8 or 10
		// leaves it locked.
		var unlockImage1 = (DataController.GetGalleryImagePieceCount (1) == 9);
		SetupButton (image1, unlockImage1, galleryButtonImage1, galleryButtonOff, false);
		SetupText (lockImage1, unlockImage1, string.Empty, "?");

		// Image 2 uses the same exact-match rule with 16 pieces.
		var unlockImage2 = (DataController.GetGalleryImagePieceCount (2) == 16);
		SetupButton (image2, unlockImage2, galleryButtonImage2, galleryButtonOff, false);
		SetupText (lockImage2, unlockImage2, string.Empty, "?");
	}

	public void OnGalleryImage1Click()
	{
		TasteSound.PlaySE (SoundEffect.TapOk);
		Show (this, image1Dialog);
	}

	public void OnGalleryImage2Click()
	{
		TasteSound.PlaySE (SoundEffect.TapOk);
		Show (this, image2Dialog);
	}

	public void OnOpeningClick()
	{
		TasteSound.PlaySE (SoundEffect.TapOk);
		Taste.LoadLevel ("Opening");
	}

	public void OnEndingClick()
	{
		TasteSound.PlaySE (SoundEffect.TapOk);
		TasteSound.FadeOutBGM(1f);
		Taste.LoadLevel ("Ending");
	}
}
