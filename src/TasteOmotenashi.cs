/*
 * A static wrapper over OmotePlugin for ads and analytics. Initialize sends a conversion and a
 * session once, and ResumeApp sends another session. ShowAd keeps the last banner and popup
 * handles so HideAd can remove them. Stage events use the key world × 100 + stage and carry an
 * order id taken from the current Unix seconds. SendEvent drops every event until Initialize has
 * run.
 */
using UnityEngine;
using Cute;
using System;

// おもてなしプラグイン
public class TasteOmotenashi {
	static bool isInitialized = false;
	public static bool IsInitialized { get { return isInitialized; } }

	public static void Initialize(string userId) {
		if (!isInitialized) {
			isInitialized = true;
			// The conversion is sent with the saved uuid.
			OmotePlugin.SendConversion(Garvevik.SaveDataManager.uuid);
			OmotePlugin.SendSession();
		}
	}

	static AdViewPromise popup = null;
	static AdViewPromise banner = null;

	private const string ZUCKS_MEDIA_ID = "YOUR_ZUCKS_MEDIA_ID";

	public static void ShowAd() {
		// Scenes with index above 1 get a bottom banner; the Title scene also gets a popup.
		if (Application.loadedLevel > 1) {
			banner = OmotePlugin.ShowAdAutoSize("BANNER", "BOTTOM", 3, 1);
		}

		if (Application.loadedLevelName == "Title") {
			banner = OmotePlugin.ShowAdAutoSize("BANNER", "BOTTOM", 3, 1);
			popup = OmotePlugin.ShowAdAutoSize("POPUP", string.Empty, 1, 1);
		}
	}

	public static void HideAd() {
		if (popup != null) popup.remove();
		if (banner != null) banner.remove();
		HideZucksBanner();
	}

	public static void ShowZucksBanner() {
	}
	
	public static void HideZucksBanner() {
	}

	public static void ResumeApp() {
		OmotePlugin.SendSession();
	}

	public static int GetAdHeight() {
		return OmotePlugin.getAdHeight();
	}

	// ---------------------------------------
	// ここから分析関連

	// unixtimeを取得
	static System.DateTime unixEpoch =
		new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	// オーダーIDとして使うunixtime
	public static string GetOrderId() {
		// Whole seconds since 1970 UTC, truncated, so two calls within the same second return the
		// same id.
		var unixTimeStamp = (long)(System.DateTime.UtcNow - unixEpoch).TotalSeconds;
		return unixTimeStamp.ToString();
	}
	
	public static string StartStage(int world, int stage) {
		// Event key, e.g. world 3, stage 2 gives 302.
		int eventId = world * 100 + stage;
		string orderId = GetOrderId();
		
		SendEvent(eventId, "start", string.Empty, orderId);

		// Callers keep this id and pass it to StageClear or StageGameOver so the events of one
		// play share it.
		return orderId;
	}
	
	public static void StageClear(int world, int stage, bool allCoin, bool noMiss, string orderId) {
		int eventId = world * 100 + stage;
		SendEvent(eventId, "clear", "stage_clear", orderId);
		// A clear always sends one event, plus one each for all coins and no misses.
		if (allCoin) SendEvent(eventId, "clear", "all_coin", orderId);
		if (noMiss) SendEvent(eventId, "clear", "no_miss", orderId);
	}
	
	public static void StageGameOver(int world, int stage, string orderId) {
		int eventId = world * 100 + stage;
		SendEvent(eventId, "game_over", string.Empty, orderId);
	}

	static readonly int RelationEventId = 9001;

	public static void SendRelation(string oldUserId) {
		SendEvent(RelationEventId, "relation_load", string.Empty, GetOrderId(), oldUserId);
	}

	static void SendEvent(int eventId, string action, string label, string orderId = "", string sku = "") {
		if (IsInitialized) {
			OmotePlugin.SendEvent(eventId, action, label, orderId, sku);
		}
	}
}
