/*
 * Stores progress and settings as PlayerPrefs integers: one achievement bitmask per world under
 * "world" plus its number, plus setting, flag and pending-notice keys. Stars are counted as set
 * bits, so world and gallery unlocking are derived from the masks rather than stored. ClearStage
 * sets bits through SetWorldAchieve and compares open worlds and gallery pieces before and after
 * the write to record which world or gallery image became newly available.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's progress and settings, kept in PlayerPrefs; Garvevik.SaveDataManager.Save() writes them to disk.
/// A world's achievement holds 3 bits (AchieveEnum) for each of its stages 11, 12, 13, 21, 22, 23 in that order.
/// </summary>
public static class DataController {
	public static readonly int[] StageOrder = { 11, 12, 13, 21, 22, 23 };

	// Stars a world needs (with its stage 13 cleared) to open the next one.
	static readonly int[] unlockNextWorldStar = { 5, 7, 9, 11, 13, 15, 17 };

	/// <summary>
	/// Total star counts at which each gallery piece opens: nine for image 1, sixteen for image 2.
	/// </summary>
	static readonly int[] galleryImage1 = { 5, 10, 15, 20, 25, 30, 35, 40, 45 };
	static readonly int[] galleryImage2 = { 50, 55, 60, 65, 70, 75, 80, 85, 90, 95, 100, 105, 110, 115, 120, 126 };

	//---------- world achievement
	public static int GetWorldAchieve(int world) {
		return PlayerPrefs.GetInt("world" + world, 0);
	}

	public static void SetWorldAchieve(int world, int achieve) {
		PlayerPrefs.SetInt("world" + world, achieve);
	}

	static int GetBit(int stage, AchieveEnum type) {
		// Stage 11 gets base bit 0, 12 gets 3, 13 gets 6, 21 gets 9 and 23 gets 15; the enum's
		// integer value is added to the base.
		return ((stage / 10 - 1) * 3 + stage % 10 - 1) * 3 + (int)type;
	}

	public static bool GetAchieveBit(int achieve, int stage, AchieveEnum type) {
		return (achieve & (1 << GetBit(stage, type))) != 0;
	}

	public static bool GetAchievement(int world, int stage, AchieveEnum type) {
		return GetAchieveBit(GetWorldAchieve(world), stage, type);
	}

	public static void ClearStage(int world, int stage, bool allItem, bool noMiss) {
		// Open worlds and gallery piece counts are captured before the write, so the comparison
		// afterwards sees only what this clear changed.
		var openBefore = new bool[Taste.WorldCount + 1];
		for (int w = 1; w <= Taste.WorldCount; ++w) openBefore[w] = GetWorldStatus(w);
		int piece1 = GetGalleryImagePieceCount(1), piece2 = GetGalleryImagePieceCount(2);

		// Bits are only ever added, so replaying a stage can't lose an earlier star.
		int achieve = GetWorldAchieve(world) | (1 << GetBit(stage, AchieveEnum.clear));
		if (allItem) achieve |= 1 << GetBit(stage, AchieveEnum.all_item_clear);
		if (noMiss) achieve |= 1 << GetBit(stage, AchieveEnum.no_miss_clear);
		SetWorldAchieve(world, achieve);

		for (int w = 1; w <= Taste.WorldCount; ++w) {
			// If several worlds open at once, the highest number is kept, since later iterations
			// overwrite earlier ones.
			if (!openBefore[w] && GetWorldStatus(w)) PlayerPrefs.SetInt("open_new_world", w);
		}
		// Image 2 takes precedence when both images gain a piece.
		if (GetGalleryImagePieceCount(2) > piece2) PlayerPrefs.SetInt("new_gallery", 2);
		else if (GetGalleryImagePieceCount(1) > piece1) PlayerPrefs.SetInt("new_gallery", 1);
	}

	public static int GetOpenNewWorld() { return PlayerPrefs.GetInt("open_new_world", 0); }
	public static void ClearOpenNewWorld() { PlayerPrefs.SetInt("open_new_world", 0); }
	public static int GetNewGalleryNotification() { return PlayerPrefs.GetInt("new_gallery", 0); }
	public static void ClearNewGalleryNotification() { PlayerPrefs.SetInt("new_gallery", 0); }

	//---------- stars
	public static int CountWorldStar(int achieve) {
		int count = 0;
		// Each pass clears the lowest set bit, so the loop runs once per set bit: 0b1011 gives 3.
		// Clear bits count as stars too.
		for (; achieve != 0; achieve &= achieve - 1) ++count;
		return count;
	}

	public static int CountAllStar() {
		int count = 0;
		for (int w = 1; w <= Taste.WorldCount; ++w) count += CountWorldStar(GetWorldAchieve(w));
		return count;
	}

	/// <summary>The clear bit of the step-th stage (1..6) of a world; step 3 is stage 13.</summary>
	public static bool IsClearedStep(int achieve, int step) {
		return GetAchieveBit(achieve, StageOrder[step - 1], AchieveEnum.clear);
	}

	public static bool GetStageStatus(int world, int stage) {
		int index = System.Array.IndexOf(StageOrder, stage);
		// Stage 11 is always open; any other stage opens once the stage before it in StageOrder is
		// cleared, so 21 (index 3) needs 13. A stage not in StageOrder gives -1 and stays closed.
		return index == 0 || (index > 0 && IsClearedStep(GetWorldAchieve(world), index));
	}

	public static int GetUnlockNextWorldStar(int world) {
		// Valid for worlds 1 to 7; other values throw IndexOutOfRangeException.
		return unlockNextWorldStar[world - 1];
	}

	public static bool GetWorldStatus(int world) {
		if (world <= 1) return true;
		int prev = GetWorldAchieve(world - 1);
		// Recursive: world 2 needs world 1 open, world 1's stage 13 cleared and at least 5 of its
		// bits set; world 3 then also needs 7 set in world 2, and so on.
		return GetWorldStatus(world - 1) && IsClearedStep(prev, 3) && CountWorldStar(prev) >= GetUnlockNextWorldStar(world - 1);
	}

	//---------- gallery
	public static List<int> GetGalleryUnlockStar(int imageNo) {
		// A new list is returned on each call, so a caller changing it leaves the thresholds
		// intact.
		return new List<int>(imageNo == 1 ? galleryImage1 : galleryImage2);
	}

	public static int GetGalleryImagePieceCount(int imageNo) {
		int stars = CountAllStar();
		// Pieces are the thresholds at or below the total: 12 stars open 5 and 10, which is two
		// pieces of image 1 and none of image 2.
		return GetGalleryUnlockStar(imageNo).FindAll(n => n <= stars).Count;
	}

	//---------- settings
	public static bool GetBGMStatus() { return PlayerPrefs.GetInt("bgm", 1) == 1; }
	public static void SetBGMStatus(bool on) { PlayerPrefs.SetInt("bgm", on ? 1 : 0); }
	public static bool GetSEStatus() { return PlayerPrefs.GetInt("se", 1) == 1; }
	public static void SetSEStatus(bool on) { PlayerPrefs.SetInt("se", on ? 1 : 0); }
	public static bool GetMicStatus() { return PlayerPrefs.GetInt("mic", 0) == 1; }
	public static void SetMicStatus(bool on) { PlayerPrefs.SetInt("mic", on ? 1 : 0); }
	public static bool GetRecStatus() { return PlayerPrefs.GetInt("rec", 0) == 1; }

	/// <summary>BGM, SE and mic as three digits of 0 or 1, e.g. "110".</summary>
	public static string GetOptionString() {
		return (GetBGMStatus() ? "1" : "0") + (GetSEStatus() ? "1" : "0") + (GetMicStatus() ? "1" : "0");
	}

	public static bool SetOptionString(string option) {
		// Anything but exactly three characters of 0 or 1 is rejected and leaves every setting
		// unchanged.
		if (option == null || !System.Text.RegularExpressions.Regex.IsMatch(option, "^[01]{3}$")) return false;
		SetBGMStatus(option[0] == '1');
		SetSEStatus(option[1] == '1');
		SetMicStatus(option[2] == '1');
		return true;
	}

	//---------- flags
	public static void VisitedDortedor() { PlayerPrefs.SetInt("visited_dortedor", 1); }
	public static bool IsVisitedDortedor() { return PlayerPrefs.GetInt("visited_dortedor", 0) == 1; }
	public static void VisitedGarvevik() { PlayerPrefs.SetInt("visited_garvevik", 1); }
	public static bool IsVisitedGarvevik() { return PlayerPrefs.GetInt("visited_garvevik", 0) == 1; }
	public static void UpdatePlayedOpening(bool played) { PlayerPrefs.SetInt("played_opening", played ? 1 : 0); }
	public static bool IsPlayedOpening() { return PlayerPrefs.GetInt("played_opening", 0) == 1; }
	public static void PlayedEnding() { PlayerPrefs.SetInt("played_ending", 1); }
	public static bool IsPlayedEnding() { return PlayerPrefs.GetInt("played_ending", 0) == 1; }
	public static bool IsOpenedEnding() { return IsPlayedEnding(); }

	//---------- achievements reported while signed out
	public static void UpdateAchievementCache(int bits) {
		// Bits only accumulate here; nothing in this class clears the cache.
		PlayerPrefs.SetInt("achievement_cache", GetAchievementCache() | bits);
	}

	public static int GetAchievementCache() { return PlayerPrefs.GetInt("achievement_cache", 0); }
}
