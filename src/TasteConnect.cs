/*
 * A static wrapper around server calls for account sign-up, status checks and moving progress
 * between devices. ForceInitialize stores the callbacks, then signs up when no user id is saved or
 * checks status otherwise. The handlers save the returned id and report through OnConnect, while
 * errors go to OnError or a native dialog. GetRelationCode and GetRelationData keep the caller's
 * callbacks in static fields and route replies through OnRelationCode and OnRelationData. Those
 * handlers turn malformed replies into an error object. Each call overwrites the stored callbacks,
 * so only the latest request's callbacks run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Cute;
using Garvevik;

/// <summary>
/// TasteConnect.
/// オフライン状態や引き継ぎ用の通信を扱うクラス
/// </summary>
public class TasteConnect {
	//===============================================================
	/// <summary>
	/// オフラインになった際に呼ばれるコールバック型
	/// </summary>
	public delegate void ConnectCallback(string userId, bool isSignUp);

	/// <summary>
	/// 通信エラー時に呼ばれるコールバック型
	/// </summary>
	public delegate void ErrorCallback(GarvevikWWWERROR result);

	/// <summary>
	/// 引き継ぎコード取得成否時に呼ばれるコールバック型
	/// </summary>
	public delegate void RelationCodeCallback(string relationCode, string password);
	
	/// <summary>
	/// 引き継ぎデータ取得成否時に呼ばれるコールバック型
	/// </summary>
	public delegate void RelationDataCallback(int[] worldData);

	//===============================================================
	// 初回起動でオフライン操作できているかどうか
	static bool isInitialized = false;
	public static bool IsInitialized { get { return isInitialized; } }

	// 各種コールバック
	public static ConnectCallback OnConnect = null;
	public static ErrorCallback OnError = null;
	static bool isInSignUp = false;

	/// <summary>
	/// オフラインで操作できているか初期化フラグを確認する
	/// </summary>
	/// <param name="onConnect">On connect.</param>
	/// <param name="onError">On error.</param>
	public static void Initialize(ConnectCallback onConnect = null, ErrorCallback onError = null) {
		if (!isInitialized) {
			ForceInitialize(onConnect, onError);
		}
	}

	/// <summary>
	/// 強制的にオフラインで操作できるか確認する
	/// </summary>
	/// <param name="onConnect">On connect.</param>
	/// <param name="onError">On error.</param>
	public static void ForceInitialize(ConnectCallback onConnect = null, ErrorCallback onError = null) {
		// isInitialized is set before any reply arrives, so Initialize never retries after a
		// failure, while ForceInitialize always does.
		isInitialized = true;
		OnConnect = onConnect;
		OnError = onError;



		// プレイヤーのID（UUID）が無い場合、アカウントを登録する。
		if (string.IsNullOrEmpty(SaveDataManager.user_id)) {
			// During a pending sign-up, no second request is sent, but the callbacks above are
			// still replaced, so the pending reply reports to the newest ones.
			if (!isInSignUp) {
				isInSignUp = true;
				ServerAPI.SignUp(OnSignUp, OnSignError);
			}
		}
		// 存在する場合、ステータスチェック
		else {
			ServerAPI.StatusCheck(OnStatusCheck, OnSignError);
		}
	}

	static void OnSignUp(IDictionary resultJson) {
		isInSignUp = false;

		// サインアップ（ユーザデータ追加）時の結果
		int result_code = System.Convert.ToInt32(resultJson["result_code"]);
		
		// 通常登録, BAN（ユーザ登録は行わない、ログの蓄積及び、サーバー側で結果返却を行わない)
		if (result_code == 0 || result_code == 1) {
			// Codes 0 and 1 both save the returned id. Any other code calls neither the connect
			// nor the error callback.
			string userId = resultJson["user_id"].ToString();
			// userIdを保存する
			SaveDataManager.user_id = userId;
			SaveDataManager.Save();

			// もしオンラインへの接続を要求されいてたらそちらを先に実行する
			if (OnConnect != null) OnConnect(userId, true);
		}
	}
	
	static void OnStatusCheck(IDictionary resultJson) {
		// サインアップ（ユーザデータ追加）時の結果
		int result_code = System.Convert.ToInt32(resultJson["result_code"]);
		
		// 通常登録のみ
		if (result_code == 0) {
			// もしオンラインへの接続を要求されいてたらそちらを先に実行する
			if( OnConnect != null)
			{
				// Only result 0 reports, and it reports isSignUp as false.
				OnConnect(SaveDataManager.user_id, false);
			}
		}
	}

	/// <summary>
	/// 通信エラー時のコールバック関数（サインアップ）
	/// </summary>
	static void OnSignError(GarvevikWWWERROR error) {
		// Also used for status-check failures; clearing the flag lets a later call sign up again.
		isInSignUp = false;
		if (OnError != null) OnError(error);
		else Native.ShowDialog(Taste.Title, error.message);
	}
	
	//===============================================================

	/// <summary>
	/// 引き継ぎ用の通信 引き継ぎ用コードと認証用パスワードの取得
	/// </summary>
	public static void GetRelationCode(RelationCodeCallback onRelationCode, ErrorCallback onError) {
		TasteConnect.onRelationCode = onRelationCode;
		onRelationError = onError;
		
		TasteServerAPI.GetRelationCode(OnRelationCode, OnRelationError);
	}

	/// <summary>
	/// 引き継ぎ用の通信 ステージクリアの引き継ぎ用データの取得
	/// </summary>
	public static void GetRelationData(string relationCode, string password, RelationDataCallback onRelationData, ErrorCallback onError) {
		TasteConnect.onRelationData = onRelationData;
		onRelationError = onError;
		
		TasteServerAPI.GetRelationData(relationCode, password, OnRelationData, OnRelationError);
	}
	
	//===============================================================
	static RelationCodeCallback onRelationCode = null;
	
	public static void OnRelationCode(IDictionary jsonList) {
		string relationCode = string.Empty;
		string password = string.Empty;

		try {
			// If either lookup throws, or the callback itself throws, the catch reports a generic
			// error with code "10000".
			relationCode = jsonList["relation_code"].ToString();
			password = jsonList["password"].ToString();

			if (onRelationCode != null) {
				onRelationCode(relationCode, password);
			}
		}
		catch {
			OnRelationError(new GarvevikWWWERROR("引き継ぎコードの発行に失敗しました。") {
				result_code = "10000",
				url_button = "OK",
			});
		}
	}
	
	//===============================================================
	static RelationDataCallback onRelationData = null;
	
	public static void OnRelationData(IDictionary jsonList) {
		List<int> worldList = new List<int>();

		GarvevikWWWERROR error = new GarvevikWWWERROR("引き継ぎに失敗しました。");
		error.result_code = "10000";
		error.url_button = "OK";

		try {
			// Each world value must be exactly 18 characters of 0 or 1, which equals StagePerWorld
			// × StarPerStage. It is parsed in base 2, e.g. "000000000000000111" becomes 7.
			System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"^[01]{18}$");
			
			// Keys world1 to world7 are read in order. The first bad value stops processing before
			// options are applied or data is returned.
			for (int i = 1; i <= Taste.WorldCount; ++i) {
				// ステージ登録状況
				string str = jsonList[string.Format("world{0}", i)].ToString();
				if (regex.IsMatch(str)) {
					worldList.Add(System.Convert.ToInt32(str, 2));
				}
				else {
					// 減らされるためエラー
					onRelationError(error);
					return;
				}
			}
			
			if (jsonList.Contains("option")) {
				// The option string is saved and applied to BGM, SE and mic only when
				// SetOptionString accepts it.
				if (DataController.SetOptionString(jsonList["option"].ToString())) {
					SaveDataManager.Save();
					// BGMのON/OFF
					TasteSound.MuteBGM(!DataController.GetBGMStatus());
					// SEのON/OFF
					TasteSound.MuteSE(!DataController.GetSEStatus());
					// マイクのON/OFF
					TasteRec.SetMicEnabled(DataController.GetMicStatus());
				} else {
					// 減らされるためエラー
					onRelationError(error);
					return;
				}
			}

			if (jsonList.Contains("user_id")) {
				TasteOmotenashi.SendRelation(jsonList["user_id"].ToString());
			}
		}
		catch {
			// 減らされるためエラー
			onRelationError(error);
			return;
		}
		
		// Called outside the try, so exceptions from the callback propagate. It receives one int
		// per world.
		onRelationData(worldList.ToArray());
	}
	
	//===============================================================
	/// <summary>
	/// 通信エラー時のコールバック関数（引き継ぎ）
	/// </summary>
	static ErrorCallback onRelationError = null;
	
	public static void OnRelationError(GarvevikWWWERROR error) {
		// Forwards to the stored error callback only when one is set.
		if (onRelationError != null) {
			onRelationError(error);
		}
	}
	
	//===============================================================
	/// <summary>
	/// 運営会社のサイトを表示する
	/// </summary>
	static readonly string DORTEDOR_URL = "http://www.dortedor.example/";
	
	public static void OpenDortedor() {
		// Records the visit and reports the achievement before opening the page.
		DataController.VisitedDortedor();

		TasteSocial.ReportAchievement(AchievementId.WelcomeToDortedor);

		Application.OpenURL(DORTEDOR_URL);
	}
	//===============================================================
	/// <summary>
	/// 開発元のサイトを表示する
	/// </summary>
	static readonly string GARVEVIK_URL = "http://draberel.example/";

	public static void OpenGarvevik() {
		DataController.VisitedGarvevik();

		TasteSocial.ReportAchievement(AchievementId.WelcomeToGarvevik);

		Application.OpenURL(GARVEVIK_URL);
	}
	//===============================================================
	/// <summary>
	/// お問い合わせページを表示する
	/// </summary>
	public static void OpenInquiry() {
		string url = "https://draberel.example/inquiry/game/form.php?game_id=garvevik045";
		// OS, device model and app version are URL-escaped and appended as query parameters.
		url += "&entry_os=" + WWW.EscapeURL(SystemInfo.operatingSystem);
		url += "&entry_model=" + WWW.EscapeURL(SystemInfo.deviceModel);
		url += "&entry_appli=" + WWW.EscapeURL(Native.GetAppVersion());
		
		Application.OpenURL(url);
	}
	//===============================================================
	/// <summary>
	/// 利用規約ページを表示する
	/// </summary>
	public static void OpenAgreement() {
		Application.OpenURL(ServerManager.GetKiyakuURL());
	}
	//===============================================================
	/// <summary>
	/// アプリの評価を促す
	/// </summary>
	public static void OpenReview() {
		Application.OpenURL("market://details?id=jp.co.dortedor.harapeko");
	}
}
