/*
 * Wraps the social manager for login, achievements and sharing. ReportAchievement stores the id in
 * a local cache and saves it, then reports each enum member the id contains, but only while logged
 * in. A successful Login reports whatever the cache holds. ReportFromData derives achievements
 * from save data, as used after relation data is loaded.
 */
using System.Collections.Generic;
using UnityEngine;
using Garvevik;

public class TasteSocial
{
	/// <summary>
	/// Every value EnumAchievements yields for a reported id must be a key here, or the lookup in
	/// ReportAchievementImpl throws KeyNotFoundException.
	/// </summary>
	static Dictionary<AchievementId, string> ACHIEVEMENT_IDs = new Dictionary<AchievementId, string>
	{
		{ AchievementId.WelcomeToDortedor,		"ACHIEVEMENT_ID_01" },
		{ AchievementId.WelcomeToGarvevik,			"ACHIEVEMENT_ID_02" },
		{ AchievementId.ViewOpening,			"ACHIEVEMENT_ID_03" },
		{ AchievementId.ClearWorld1,			"ACHIEVEMENT_ID_04" },
		{ AchievementId.ClearWorld2,			"ACHIEVEMENT_ID_05" },
		{ AchievementId.ClearWorld3,			"ACHIEVEMENT_ID_06" },
		{ AchievementId.ClearWorld4,			"ACHIEVEMENT_ID_07" },
		{ AchievementId.ClearWorld5,			"ACHIEVEMENT_ID_08" },
		{ AchievementId.ClearWorld6,			"ACHIEVEMENT_ID_09" },
		{ AchievementId.ClearWorld7,			"ACHIEVEMENT_ID_10" },
		{ AchievementId.ViewEnding,				"ACHIEVEMENT_ID_11" },
		{ AchievementId.GetAllStar,				"ACHIEVEMENT_ID_12" },
	};

	static List<AchievementId> EnumAchievements( AchievementId id){
		List<AchievementId> list = new List<AchievementId>();
		foreach( AchievementId i in System.Enum.GetValues( typeof( AchievementId))){
			// Treats AchievementId as flags, so a combined value is split into each member whose
			// bits are all set in id. A member equal to zero would match any id.
			if( (id & i) == i){
				list.Add( i);
			}
		}
		return list;
	}

	public static void Login(System.Action<bool> onLogin = null)
	{
		SingletonMonoBehaviour<SocialManager>.Instance.Login((bool success) => {
			if (onLogin != null)
			{
				onLogin(success);
			}

			// The cache is reported only on success, after the caller's callback has run.
			if (success)
			{
				ReportAchievementCache();
			}
		});
	}

	public static bool isLogin 
	{ get { return SingletonMonoBehaviour<SocialManager>.Instance.isLogin; } }

	public static void ShowAchievements()
	{
		SingletonMonoBehaviour<SocialManager>.Instance.ShowAchievementsWithLogin();
	}

	static AchievementId GetWorldAchievement( int world){
		switch( world){
		case 1: return AchievementId.ClearWorld1;
		case 2: return AchievementId.ClearWorld2;
		case 3: return AchievementId.ClearWorld3;
		case 4: return AchievementId.ClearWorld4;
		case 5: return AchievementId.ClearWorld5;
		case 6: return AchievementId.ClearWorld6;
		case 7: return AchievementId.ClearWorld7;
		}
		// Worlds outside 1 to 7 fall back to ClearWorld1.
		return AchievementId.ClearWorld1;
	}

	public static void ReportWorldClear(int world)
	{
		ReportAchievement( GetWorldAchievement( world));
	}

	public static void ReportAchievement(AchievementId achievement)
	{
		DataController.UpdateAchievementCache( (int)achievement);
		SaveDataManager.Save();
		foreach( var e in EnumAchievements( achievement)){
			ReportAchievementImpl( e);
		}
	}

	static void ReportAchievementImpl( AchievementId achievement){
		if( !SingletonMonoBehaviour<SocialManager>.Instance.isLogin)
		{
			return;
		}

		SingletonMonoBehaviour<SocialManager>.Instance.ReportProgress(ACHIEVEMENT_IDs[achievement], 100, null);
	}

	public static void ResetAllAchievements()
	{
		SingletonMonoBehaviour<SocialManager>.Instance.RestAllAchievements();
	}

	public static void ReportAchievementCache(){
		ReportAchievement( (AchievementId)DataController.GetAchievementCache());
	}
	public static void ReportFromData()
	{
		// 公式サイトへ
		if (DataController.IsVisitedDortedor())
		{
			ReportAchievement(AchievementId.WelcomeToDortedor);
		}

		// 制作チームサイトへ
		if (DataController.IsVisitedGarvevik())
		{
			ReportAchievement(AchievementId.WelcomeToGarvevik);
		}

		// オープニングみた
		if (DataController.IsPlayedOpening())
		{
			ReportAchievement(AchievementId.ViewOpening);
		}

		// ワールドクリア
		for (int i=1;i<=Taste.WorldCount;++i)
		{
			int worldBits = DataController.GetWorldAchieve(i);
			// Reports a world clear when IsClearedStep holds for that world's bits at step 3.
			if (DataController.IsClearedStep(worldBits, 3))
			{
				ReportWorldClear(i);
			}
		}

		// エンディングみた
		if (DataController.IsPlayedEnding())
		{
			ReportAchievement(AchievementId.ViewEnding);
		}

		// 全ステージパーフェクト
		int result = DataController.CountAllStar();
		// Reported only when the star count equals Taste.AllStarCount exactly.
		if (result == Taste.AllStarCount)
		{
			ReportAchievement(AchievementId.GetAllStar);
		}
	}

	public static void ShareTwitter()
	{
		// Posts the description and website with fixed tag text and the resource image named
		// twitter_share.
		SNSShare.GetInstance().ShareResourcesImgToTwitter(Taste.Description, Taste.WebSite, "はらぺこフェアリー,げーむこうぼう", "twitter_share");
	}
}
