/*
 * Announces a new gallery piece for a given image number; its gallery button closes this popup
 * and, in the close callback, opens the gallery with no parent.
 */
using UnityEngine;

using UnityEngine.UI;

public class GalleryNotificationDialog : Popup {
	public GalleryDialog gallery;
	public Text message;

	public void OnGalleryClick()
	{
		TasteSound.PlaySE (SoundEffect.TapOk);
		Close (() => {
			GalleryDialog.Show(null, gallery);
		});
	}

	public static void Show(Popup parent, GalleryNotificationDialog dialog, int imageNo)
	{
		dialog.message.text = string.Format("ごほうび{0}の新しい\nピースを入手しました", imageNo);
		Popup.Show (parent, dialog);
	}
}
