/*
 * Popup whose button plays the OK sound, then delays TasteConnect.OpenInquiry.
 */
using UnityEngine;
using UnityEngine.UI;
using Garvevik;


public class InquiryDialog : Popup {
	public void OnInquiryClick()
	{
		TasteSound.PlaySE( SoundEffect.TapOk);
		Taste.DelayCall( TasteConnect.OpenInquiry, .5f);
	}
}
