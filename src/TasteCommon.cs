/*
 * A MonoBehaviour singleton that boots the shared systems on Start and passes the user id to any
 * registered connect callback. The first instance becomes Current and adds CyPush; later instances
 * destroy their own GameObject. Start initializes Taste and TasteRec, and starts ads when a saved
 * user id exists. If no id exists, it writes a fixed id and saves before calling OnOffline.
 * OnOffline records the id and fires the pending callback once. On app resume, and on each Update
 * while a reconnection is pending, ResumeConnect repeats this step, but only in the Title or
 * WorldSelect scene.
 */
using UnityEngine;
using Cute;
using Garvevik;

public class TasteCommon : MonoBehaviour {
	//----------
	static TasteCommon current = null;
	public static TasteCommon Current { get { return current; } }

	//----------
	static TasteConnect.ConnectCallback onConnect = null;
	
	public static void SetConnectCallback(TasteConnect.ConnectCallback callback) {
		// The static callback is consumed once, by OnOffline or by the next Update, then cleared.
		onConnect = callback;
	}

	bool isConnected = false;
	string userId = null;
	bool isSignUp = false;

	//----------
	MessageBox connectMessageBox = null;

	void ShowLoadingMessage() {
		if (connectMessageBox == null) {
			connectMessageBox = Taste.ShowLoadingMessage("通信中...");
		}
		else {
			// When the box already exists, it is reused by clearing its buttons and restoring the
			// image, message and size.
			connectMessageBox.SetButton(null, null, null, null);
			connectMessageBox.ShowImage();
			connectMessageBox.SetMessage("通信中...");
			connectMessageBox.StretchSize();
		}
	}

	//----------
	void Awake() {
		if (current != null) {
			Destroy(gameObject);
			return;
		}

		current = this;
		gameObject.AddComponent<CyPush>();
	}

	void OnDestroy() {
		// Clearing Current lets a later instance take over as the singleton.
		if (current == this) current = null;
	}

	void Start() {
		Taste.Initialize();

		TasteRec.Initialize();

		// シークレットモード以外
		if( string.IsNullOrEmpty (Garvevik.SaveDataManager.user_id) == false) {
			if (!TasteOmotenashi.IsInitialized) {
				TasteOmotenashi.Initialize(Garvevik.SaveDataManager.user_id);
			}
			
			ShowAd();
		}

		// This local shadows the field; it is true only when no id was saved.
		bool isSignUp = false;
		if (string.IsNullOrEmpty(Garvevik.SaveDataManager.user_id)) {
			isSignUp = true;
			Garvevik.SaveDataManager.user_id = "garvevik045";
			Garvevik.SaveDataManager.Save();
		}
		OnOffline(Garvevik.SaveDataManager.user_id, isSignUp);
	}

	//----------
	void OnOffline(string userId, bool isSignUp) {
		isConnected = true;
		this.userId = userId;
		Taste.SetUserId(userId);
		this.isSignUp = isSignUp;

		if (onConnect != null) {
			onConnect(this.userId, this.isSignUp);
			onConnect = null;
		}

		// シークレットモード以外
		if (isSignUp && !TasteOmotenashi.IsInitialized) {
			// For a new sign-up, ad analytics start here and ads appear 3 seconds later; existing
			// users got ads in Start.
			TasteOmotenashi.Initialize(this.userId);
			Taste.DelayCall(ShowAd, 3);
		}
	}

	void ShowAd() {
		TasteOmotenashi.ShowAd();
	}

	void HideAd() {
		TasteOmotenashi.HideAd();
	}

	//----------
	void Update() {
		// Handles a callback registered after OnOffline has already run: isConnected stays true,
		// so the callback fires on the next frame.
		if (onConnect != null && isConnected) {
			onConnect(userId, isSignUp);
			onConnect = null;
		}

		ResumeConnect();
	}

	static bool isDemandedReconnection = false;

	/// <summary>
	/// Called when the application is paused.
	/// </summary>
	/// <param name="pause">If set to <c>true</c> paused.</param>
	void OnApplicationPause(bool pause) {
		// Ignored until Taste.Initialize has run in the first Start.
		if (!Taste.IsInitialized) {
			return;
		}

		if (pause) {
			TasteSound.PauseBGM();
		}
		if (!pause) {
			TasteSound.ResumeBGM();
			TasteOmotenashi.ResumeApp();
			ResumeConnect(true);
		}
	}

	/// <summary>
	/// Resumes the connect.
	/// </summary>
	/// <param name="force">If set to <c>true</c> force.</param>
	private void ResumeConnect(bool force = false) {
		// Outside Title and WorldSelect, the work is postponed by setting the flag, and Update
		// retries each frame. Example: resume during Stage1-1 sets the flag, and OnOffline runs on
		// the first Update after WorldSelect loads.
		if (isDemandedReconnection || force) {
			if (Application.loadedLevelName == "Title" ||
				Application.loadedLevelName == "WorldSelect") {

				isDemandedReconnection = false;

				bool isSignUp = false;
				if (string.IsNullOrEmpty(Garvevik.SaveDataManager.user_id)) {
					isSignUp = true;
					Garvevik.SaveDataManager.user_id = "garvevik045";
					Garvevik.SaveDataManager.Save();
				}
				OnOffline(Garvevik.SaveDataManager.user_id, isSignUp);
			} else {
				isDemandedReconnection = true;
			}
		}
	}
}
