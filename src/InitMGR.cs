/*
 * Drives the title screen: it registers a connect callback, loads and starts the menu sounds, and
 * shows the user ID and app version once an ID is known. It keeps the sign-in button enabled only
 * while signed out, and routes menu buttons to scenes, popups and delayed TasteConnect or
 * TasteSocial calls. UpdateInformation runs from Start when an ID is already saved and again from
 * OnConnect, and a one-time flag keeps the ad offset from being applied twice.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Garvevik;
using MiniJSON;

public class InitMGR : MonoBehaviour {

	public GameObject tapToStartArea;
	public GameObject RecButton;
	public Text idText;
	public Text versionText;
	public Button google;
	public OptionDialog optionDialog;
	/// <summary> 忘れた時用ダイアログ</summary>
	public RecDialog recDialog;
	/// <summary>
	/// Set by the first UpdateInformation call so the info panel is raised by the ad height only
	/// once, even when both Start and OnConnect call it.
	/// </summary>
	bool isChangedInfoPosition = false;

	void Awake() {
		// Registered in Awake so the callback is in place before Start runs.
		TasteCommon.SetConnectCallback(OnConnect);
	}

	void Start () {
		TasteRec.GetEnabled( OnGetRecEnabled);
		initSound ();

		if (!string.IsNullOrEmpty(SaveDataManager.user_id))
		{
			UpdateInformation(SaveDataManager.user_id);
		}

		if (TasteSocial.isLogin)
		{
			google.interactable = false;
		}
	}


	/// <summary>
	/// Re-syncs the sign-in button with login state every frame, so it turns back on after a
	/// sign-out made anywhere else.
	/// </summary>
	void Update () {
		if (!TasteSocial.isLogin)
		{
			google.interactable = true;
		}
		else
		{
			google.interactable = false;
		}
	}

	void OnGetRecEnabled( bool isEnabled){
		if( isEnabled){
			RecButton.SetActive( true);
		}
	}

	#region POST_TWEET
	void OnApplicationPause(bool pause){

		// V307で初期化時にポーズしてしまうのを回避
		if( !Taste.IsInitialized){
			return;
		}

		if (!pause)
		{
			google.interactable = !TasteSocial.isLogin;
		}
	}
	#endregion

	void initSound(){
		TasteSound.Initialize ();
		TasteSound.SetSE( new SoundEffect[]{
			SoundEffect.TapOk,
			SoundEffect.TapNo,
			SoundEffect.TapOkBig
			});
		TasteSound.SetBGM( new BackGroundMusic[]{
			BackGroundMusic.MainTheme
		});
		TasteSound.Load ();
		
		// Invoke finds StartBGM by its name after 0.5 seconds, so renaming that method silently
		// stops the title music.
		Invoke ("StartBGM", .5f);
	}
	
	public void StartBGM(){
		TasteSound.PlayBGM (BackGroundMusic.MainTheme, true);
	}

	public static void OnGetReviewURL(IDictionary jsonList){
		// Only a non-null reply whose result_code reads "0" opens the returned url.
		bool isSuccessful = jsonList != null && jsonList["result_code"].ToString( ).Equals("0");
		if( isSuccessful){
			string url = jsonList["url"].ToString();
			Application.OpenURL( url);
		}
	}
	
	void OnConnect(string userId, bool isSignUp)
	{
		UpdateInformation(userId);
	}

	void UpdateInformation(string userId)
	{
		RectTransform trans = idText.transform.parent.GetComponent<RectTransform>();
		int adHeight = TasteOmotenashi.GetAdHeight();
		float referenceHeight = 1080;

		GameObject canvas = GameObject.Find("Canvas");
		if (canvas != null)
		{
			CanvasScaler scaler = canvas.GetComponent<CanvasScaler>();
			referenceHeight = scaler.referenceResolution.y;
		}

		if (!isChangedInfoPosition)
		{
			isChangedInfoPosition = true;

			// Converts the ad height from screen pixels to canvas reference units, e.g. 150 px on
			// a 2160 px tall screen with reference 1080 gives an offset of 75.
			float offset = adHeight * referenceHeight / Screen.height;
			trans.localPosition += Vector3.up * offset;
		}
		
		idText.text = string.Format("ID: {0}", userId);
		versionText.gameObject.SetActive(true);
		versionText.text = string.Format("Version: {0}", Native.GetAppVersion());
	}


	#region onClick
	public void OnWorldSelect(){
		TasteSound.PlaySE( SoundEffect.TapOkBig);
		// Players who have not seen the opening are sent there first.
		if( !DataController.IsPlayedOpening()){
			Taste.LoadLevel( "Opening");
		} else {
			Taste.LoadLevel ("WorldSelect");
		}
	}

	public void OnTwitterClick(){
		TasteSound.PlaySE( SoundEffect.TapOk);
		Taste.DelayCall( TasteSocial.ShareTwitter, .5f);
	}

	public void OnAchievementClick()
	{
		TasteSound.PlaySE( SoundEffect.TapOk);
		Taste.DelayCall( ShowAchieve, .5f);
	}

	public void ShowAchieve()
	{
		if( !TasteSocial.isLogin){
			TasteSocial.Login((bool success) => {
				var target = GameObject.Find("googleplus");
				var button = target.GetComponent<Button>();
				button.interactable = false;
				TasteSocial.ShowAchievements();
			});
		} else {
			TasteSocial.ShowAchievements();
		}
	}

	public void OnGooglePlusClick()
	{
		TasteSocial.Login((bool success) => {
			google.interactable = false;
			var target = GameObject.Find("googleplus");
			var button = target.GetComponent<Button>();
			button.interactable = false;
		});
	}

	public void OnDortedorClick()
	{
		TasteSound.PlaySE( SoundEffect.TapOk);
		Taste.DelayCall( TasteConnect.OpenDortedor, .5f);
	}
	
	public void OnGarvevikClick()
	{
		TasteSound.PlaySE( SoundEffect.TapOk);
		Taste.DelayCall(TasteConnect.OpenGarvevik, .5f);
	}

	public void OnOptionClick()
	{
		TasteSound.PlaySE( SoundEffect.TapOk);
		Popup.Show( null, optionDialog, null);
	}

	public void OnRecClick()
	{
		TasteSound.PlaySE( SoundEffect.TapOk);
		Popup.Show( null, recDialog, null);
	}
	#endregion
}
