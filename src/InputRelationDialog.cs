/*
 * Collects a relation code and password, checks them locally, then asks TasteConnect for saved
 * world data while a loading box is shown. On success the worlds go into save data, achievements
 * are re-reported and OK reloads the game. On failure the same box is reused to show the error and
 * its buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using Garvevik;

public class InputRelationDialog : Popup {

	public InputField inputRelationCode;
	public InputField inputPassword;
	public Text errorMessage;		// 入力に失敗した時に出すエラーメッセージ
	
	MessageBox connectionMessage;
	
	/// <summary>
	/// Reuses the one MessageBox after a failed attempt, clearing its buttons and restoring its
	/// image and loading text.
	/// </summary>
	void ShowLoadingMessage()
	{
		if (connectionMessage == null)
		{
			connectionMessage = Taste.ShowLoadingMessage("通信中...");
		}
		else
		{
			connectionMessage.SetButton(null, null, null, null);
			connectionMessage.ShowImage();
			connectionMessage.SetMessage("通信中...");
			connectionMessage.StretchSize();
		}
	}

	/// <summary>
	/// Clears the previous error and both fields each time the dialog opens.
	/// </summary>
	public override void ShowQuick(Popup parent, System.Action onClose=null){
		errorMessage.text = string.Empty;
		inputRelationCode.text = string.Empty;
		inputPassword.text = string.Empty;
		base.ShowQuick( parent, onClose);
	}

	#region onClick
	public void OnRelationLoadClick()
	{
		TasteSound.PlaySE( SoundEffect.TapOk);
		string code = inputRelationCode.text;
		string pass = inputPassword.text;
		if (string.IsNullOrEmpty(code))
		{
			TasteSound.PlaySE( SoundEffect.TapNo);
			errorMessage.text = "引き継ぎコードを入力してください。";
			return;
		}
		if (string.IsNullOrEmpty(pass))
		{
			TasteSound.PlaySE( SoundEffect.TapNo);
			errorMessage.text = "パスワードを入力してください。";
			return;
		}
		
		// The code must be exactly nine digits, so 12345678 fails. The password must be 8 to 16
		// ASCII letters or digits.
		if (!System.Text.RegularExpressions.Regex.IsMatch(code, "^[0-9]{9}$"))
		{
			TasteSound.PlaySE( SoundEffect.TapNo);
			errorMessage.text = "不正な引き継ぎコードです。";
			return;
		}
		
		if (!System.Text.RegularExpressions.Regex.IsMatch(pass, "^[0-9a-zA-Z]{8,16}$"))
		{
			TasteSound.PlaySE( SoundEffect.TapNo);
			errorMessage.text = "不正なパスワードです。";
			return;
		}
		
		ShowLoadingMessage();
		TasteConnect.GetRelationData(code, pass, OnRelationData, OnRelationError);
	}
	#endregion
	/// <summary>
	/// worlds[0] is stored as world 1. connectionMessage must already exist, which
	/// ShowLoadingMessage ensures before the request is sent.
	/// </summary>
	public void OnRelationData(int[] worlds)
	{
		for (int i = 0; i < worlds.Length; ++i)
		{
			DataController.SetWorldAchieve(i + 1, worlds[i]);
		}
		SaveDataManager.Save();
		TasteSocial.ReportFromData();
		
		connectionMessage.SetMessage("引き継ぎに成功しました。");
		connectionMessage.SetButton("OK", null, (MessageBox.ResultType type) => {
			Taste.Reload();
			return false; // ここはもう呼ばれないので適当に
		}, null);
		connectionMessage.HideImage();
		connectionMessage.StretchSize();
	}

	public void OnRelationError(GarvevikWWWERROR error)
	{
		string url_button = !string.IsNullOrEmpty(error.url_button) ? error.url_button : null;
		string cancel_button = !string.IsNullOrEmpty(error.cancel_button) ? error.cancel_button : null;
		// For an alert error, the URL button is kept only when a URL exists and url_flg is set.
		if (error.show_alert)
		{
			if (string.IsNullOrEmpty(error.url) || !error.url_flg)
			{
				url_button = null;
			}
		}
		
		int result;
		// A result_code that is not an integer counts as -1, a connection failure.
		if (!int.TryParse(error.result_code, out result))
		{
			result = -1;
		}
		
		connectionMessage.HideImage();
		if (result < 0 )
		{
			//通信に失敗
			error.message = "サーバーに\n接続できませんでした。";
			// Cleared so OnErrorButtonDown returns true and never quits for this failure.
			error.show_alert = false;
			connectionMessage.SetMessage(error.message);
			connectionMessage.SetButton("OK", null,
			                            (MessageBox.ResultType r) => {
				return OnErrorButtonDown(r, error);
			}, null);
			connectionMessage.StretchSize();
		}
		else
		{
			connectionMessage.SetMessage(error.message);
			connectionMessage.SetButton(url_button, cancel_button,
			                            (MessageBox.ResultType r) => {
				return OnErrorButtonDown(r, error);
			}, null);
			connectionMessage.StretchSize();
		}
	}

	bool OnErrorButtonDown( MessageBox.ResultType result, GarvevikWWWERROR error)
	{
		if (result == MessageBox.ResultType.OK)
		{
			if (error.url_flg)  //URLの表示
			{
				string url = error.url;
				if (!string.IsNullOrEmpty(url))
				{
					Application.OpenURL(url);
				}
			}
		}
		else if (result == MessageBox.ResultType.Cancel && error.show_alert)  // no
		{
			Application.Quit();
		}
		// Cancel quits only for alert errors. The return value is true exactly when the error is
		// not an alert.
		return !error.show_alert;
	}
}
