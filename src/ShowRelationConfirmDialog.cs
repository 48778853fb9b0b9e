/*
 * Asks TasteConnect for a relation code and password behind one reusable loading message. On
 * success it shows them in ShowRelationDialog; on failure it turns that same message into an error
 * prompt. OnConfirmClick must run first, because both callbacks use connectionMessage, which only
 * ShowLoadingMessage assigns.
 */
using Garvevik;
using UnityEngine;

public class ShowRelationConfirmDialog : Popup {
	public ShowRelationDialog showRelation;
	private MessageBox connectionMessage;

	private void ShowLoadingMessage() {
		if (connectionMessage == null) {
			connectionMessage = Taste.ShowLoadingMessage("通信中...");
		} else {
			// A reused box can still hold error buttons and a hidden image from an earlier
			// failure, so both are reset before the message is set.
			connectionMessage.SetButton(null, null, null, null);
			connectionMessage.ShowImage();
			connectionMessage.SetMessage("通信中...");
			connectionMessage.StretchSize();
		}
	}

	public void OnConfirmClick()
	{
		TasteSound.PlaySE (SoundEffect.TapOk);
		ShowLoadingMessage();
		TasteConnect.GetRelationCode(OnRelationCode, OnRelationError);
	}

	public void OnRelationCode(string relationCode, string password) {
		connectionMessage.Close(MessageBox.ResultType.OK, null);
		ShowRelationDialog.Show (this, showRelation, relationCode, password);
	}

	public void OnRelationError(GarvevikWWWERROR error) {
		var urlButtonText = !string.IsNullOrEmpty(error.url_button) ? error.url_button : null;
		var cancelButtonText = !string.IsNullOrEmpty(error.cancel_button) ? error.cancel_button : null;

		if (error.show_alert) {
			// alert
			if (string.IsNullOrEmpty(error.url) || !error.url_flg) {
				urlButtonText = null;
			}
		}
		
		int resultCode = 0;
		// A null, empty or non-numeric result_code fails TryParse and becomes -1, which takes the
		// connection-failure branch.
		if (!int.TryParse(error.result_code, out resultCode)) {
			// json デシリアライズ失敗
			resultCode = -1;
		}
		
		// 通信エラー
		connectionMessage.HideImage();
		if (resultCode < 0) {
			error.message = "サーバーに\n接続できませんでした";
			// The button lambdas capture this same error object, so clearing show_alert here makes
			// OnErrorButtonDown return true and never quit.
			error.show_alert = false;
			connectionMessage.SetMessage(error.message);
			connectionMessage.SetButton("OK", null, r => OnErrorButtonDown(r, error), null);
			connectionMessage.StretchSize();
		} else {
			connectionMessage.SetMessage(error.message);
			// Server-provided texts become the buttons; a text that was empty was turned into null
			// above.
			connectionMessage.SetButton(urlButtonText, cancelButtonText, r => OnErrorButtonDown(r, error), null);
			connectionMessage.StretchSize();
		}
	}

	private bool OnErrorButtonDown(MessageBox.ResultType result, GarvevikWWWERROR error) {
		
		if (result == MessageBox.ResultType.OK) {
			if (error.url_flg) {
				var url = error.url;
				if (!string.IsNullOrEmpty(url)) {
					Application.OpenURL(url);
				}
			}
		} else if (result == MessageBox.ResultType.Cancel) {
			if (error.show_alert) {
				Application.Quit();
			}
		}
		
		// The result is true only when show_alert is false.
		return !error.show_alert;
	}
}
