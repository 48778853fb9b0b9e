/*
 * Controls the recording and microphone toggles, keeping each button's sprite in step with
 * TasteRec state. ShowQuick refreshes both buttons before showing, so they match state that
 * changed while the popup was hidden. OnToggleRec either closes the popup and starts recording, or
 * uploads the running recording.
 */
using System;
using UnityEngine;

using UnityEngine.UI;

public class RecDialog : Popup {
	public Button micEnableButton;
	public Sprite on;
	public Sprite off;

	public Button recStart;
	public Text recText;
	public Sprite startSprite;
	public Sprite stopSprite;

	private static Action ms;

	public override void ShowQuick (Popup parent, Action onClose = null)
	{
		if (TasteRec.IsMicEnabled)
			micEnableButton.image.sprite = on;
		else
			micEnableButton.image.sprite = off;

		UpdateRecButton ();

		base.ShowQuick (parent, onClose);
	}

	public void OnToggleRec()
	{
		if (!TasteRec.IsRecording) {
			TasteSound.PlaySE (SoundEffect.TapOk);

			// Recording is started from the Close callback rather than directly, so it only
			// follows the close request.
			Close(()=>{
				TasteRec.Start();
			});
		}
		else {
			TasteSound.PlaySE (SoundEffect.TapNo);

			// UpdateRecButton runs right after Upload, so the label shows whatever IsRecording
			// reports once Upload returns.
			TasteRec.Upload();
			UpdateRecButton();
		}
	}

	public void UpdateRecButton() {
		if (!TasteRec.IsRecording) {
			recText.text = "開始";
			recStart.image.sprite = startSprite;
			// PressEffect is optional; without it, only the label and sprite change.
			PressEffect pressEffect = recStart.GetComponent<PressEffect> ();
			if (pressEffect != null) {
				pressEffect.buttonType = ButtonType.Positive;
			}
		} else {
			recText.text = "停止";
			recStart.image.sprite = stopSprite;
			PressEffect pressEffect = recStart.GetComponent<PressEffect> ();
			if (pressEffect != null) {
				pressEffect.buttonType = ButtonType.Negative;
			}
		}
	}

	public void OnToggleMicStatus()
	{
		if (!TasteRec.IsMicEnabled) {
			TasteRec.SetMicEnabled(true);
			TasteSound.PlaySE (SoundEffect.TapOk);
			micEnableButton.image.sprite = on;
		} else {
			TasteRec.SetMicEnabled(false);
			TasteSound.PlaySE (SoundEffect.TapNo);
			micEnableButton.image.sprite = off;
		}
	}

	public void OnWatchVideo()
	{
		TasteSound.PlaySE (SoundEffect.TapOk);
		TasteRec.View ();
	}
}
