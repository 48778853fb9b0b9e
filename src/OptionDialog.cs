/*
 * Options popup. On each show it sets the BGM and SE button sprites from the current mute state.
 * Its buttons open child popups with itself as parent, call TasteConnect, or toggle muting. Each
 * toggle flips the saved state, plays TapNo if the sound is now muted or TapOk otherwise, and
 * refreshes that button's sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using Garvevik;

public class OptionDialog : Popup {

	public Button bgmButton;
	public Button seButton;
	public Sprite on;	//trueの背景画像
	public Sprite off;	//falseの背景画像

	public Popup	copyrightDialog;	// コピーライト
	public Popup	inquiryDialog;	// 問い合わせDialog
	public Popup	relationDialog;	// 引き継ぎDialog

	public override void ShowQuick(Popup parent, System.Action onClose = null)
	{
		// Sprites are refreshed before base.ShowQuick so the dialog appears with the current
		// icons.
		UpdateBGMButton ();
		UpdateSEButton ();
		base.ShowQuick (parent, onClose);
	}

	#region onClick
	// コピーライトボタン
	public void OnCopyrightClick () {
		TasteSound.PlaySE (SoundEffect.TapOk);
		Popup.Show(this, copyrightDialog);
	}

	public void OnInquiryClick()
	{
		TasteSound.PlaySE (SoundEffect.TapOk);
		Popup.Show(this, inquiryDialog);
	}

	public void OnAgreementClick()
	{
		TasteSound.PlaySE (SoundEffect.TapOk);
		Taste.DelayCall(TasteConnect.OpenAgreement, .5f);
	}
	
	public void OnReviewClick()
	{
		TasteSound.PlaySE (SoundEffect.TapOk);
		TasteConnect.OpenReview();
	}
	
	public void OnRelationClick()
	{
		TasteSound.PlaySE (SoundEffect.TapOk);
		Popup.Show(this, relationDialog);
	}

	// BGMボタン
	public void OnBGMClick(){
		TasteSound.MuteBGM (!TasteSound.IsMutedBGM());
		// Reads the state back after MuteBGM, so the sound played matches the new setting.
		TasteSound.PlaySE (TasteSound.IsMutedBGM() ? SoundEffect.TapNo : SoundEffect.TapOk);
		UpdateBGMButton();
	}
	void UpdateBGMButton()
	{
		if (!TasteSound.IsMutedBGM())
		{
			bgmButton.image.sprite = on;
		}
		else
		{
			bgmButton.image.sprite = off ;
		}
	}

	// SEボタン
	public void OnSEClick(){
		TasteSound.MuteSE (!TasteSound.IsMutedSE());
		TasteSound.PlaySE (TasteSound.IsMutedSE() ? SoundEffect.TapNo : SoundEffect.TapOk);
		UpdateSEButton();
	}
	void UpdateSEButton()
	{
			
		if (!TasteSound.IsMutedSE())
		{
			seButton.image.sprite = on;
		}
		else
		{
			seButton.image.sprite = off ;
		}
	}
	#endregion
}
