/*
 * Declares platform-native helper operations: dialogs with custom button labels, reading the app
 * version, and share screens for tweets and Facebook posts with plain text, a screenshot or a
 * named image. Results come back by naming a target and a method to call on it instead of through
 * delegates; dialog methods take the GameObject itself while the share methods take its name as a
 * string.
 */
using UnityEngine;

public interface INativeHelper{
    /// <summary>
    /// ダイアログを表示する
    /// </summary>
    /// <param name="title">タイトル</param>
    /// <param name="text">説明文</param>
	void ShowDialogCustomButtonLable (string title,
	                                  string text,
	                                  GameObject callbackTargetGameObject = null,
	                                  string callbackMethod = "",
	                                  string buttonLabel1 = "",
	                                  string buttonLabel2 = "");

	/// <summary>
	/// Unlike ShowDialogCustomButtonLable, every parameter here is required and none has a default.
	/// </summary>
	void ShowDialogWithOKCacelCustomButtonLabel (string title, 
		                                         string text,
		                                         GameObject callbackTargetGameObject, 
		                                         string callbackMethod,
		                                         string buttonLabel1, 
		                                         string buttonLabel2);
		
	/// <summary>
	/// このゲームアプリのバージョンを取得する
	/// </summary>
	/// <returns>バージョン</returns>
	/// <remarks>
	///	iOSの場合：plistの値を読み込んで返却する ・Android：PackageManagerで読み込んで返却する
	/// </remarks>
	string GetAppVersion();

	/// <summary>
	/// Tweetシェア画面を呼び出す
	/// </summary>
	/// <param name="text">Text.</param>
	/// <param name="callbackTargetGameObjectName">Callback target game object name.</param>
	/// <param name="callbackMethod">Callback method.</param>
	/// <remarks>
	/// メソッドのシグネチャは "void ()"
	/// </remarks>
	void TweetWithCallback (string text, string callbackTargetGameObjectName, string callbackMethod);

	/// <summary>
	/// Tweetシェア画面を呼び出す（スクリーンショット付き）
	/// </summary>
	/// <param name="text">Text.</param>
	/// <param name="callbackTargetGameObjectName">Callback target game object name.</param>
	/// <param name="callbackMethod">Callback method.</param>
	void TweetScreenshotWithCallback (string text, string callbackTargetGameObjectName, string callbackMethod);
    /// <summary>
    /// Overload of the screenshot tweet that also passes a url.
    /// </summary>
    void TweetScreenshotWithCallback(string text, string url, string callbackTargetGameObjectName, string callbackMethod);
    /// <summary>
    /// imgName names the image to attach; the overload after it adds a url as well.
    /// </summary>
    void TweetImageWithCallback(string text, string imgName, string callbackTargetGameObjectName, string callbackMethod);
    void TweetImageWithCallback(string text, string url, string imgName, string callbackTargetGameObjectName, string callbackMethod);

	void FacebookWithCallback (string text, string callbackTargetGameObjectName, string callbackMethod);

	void FacebookScreenshotWithCallback (string text, string callbackTargetGameObjectName, string callbackMethod);
	/// <summary>
	/// The image is passed as a string, as imgName is in the tweet variants.
	/// </summary>
	void FacebookImageWithCallback (string text, string image, string callbackTargetGameObjectName, string callbackMethod);
}
