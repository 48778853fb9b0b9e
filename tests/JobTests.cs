/*
 * Plays the game's scenes as a player would: each test starts a scene, drives it with Play command
 * strings such as click, tap, wait, key, enter, hit and type, then checks objects found by path,
 * the printed output and the saved PlayerPrefs. Asserts on saved data often call
 * PlayerPrefs.Reload first, so they see what reached the file rather than what is held in memory.
 * ServerFixture runs the game server on a loopback port for the transfer and account tests and
 * writes the old server setting back when disposed.
 */
using System.IO;
using System.Linq;
using Garvevik;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One short test for each thing the player does, played through the host's scenes and commands.</summary>
public class JobTests : TestBase
{
	[Fact]
	public void TitleMakesAnOfflineUserAndShowsVersionMusicAndAds()
	{
		Start("Title");
		Play("wait 1");
		Assert.Equal((int)BackGroundMusic.MainTheme, SingletonMonoBehaviour<SoundController>.Instance.BGMIndexInPlaying);
		Assert.Equal("Version: 1.0.0", Find<Text>("Canvas/Info/Version").text);
		Assert.Equal("ID: garvevik045", Find<Text>("Canvas/Info/Id").text);
		Assert.NotNull(Find("Canvas/Rec"));
		var common = TasteCommon.Current;
		// A second TasteCommon is added; a frame later Current must still be the first one.
		new GameObject("TasteCommon").AddComponent<TasteCommon>();
		Play("wait 1");
		Assert.Same(common, TasteCommon.Current);
		// After Reload, user_id must come from the prefs file, so it has to have been saved.
		PlayerPrefs.Reload();
		Assert.Equal("garvevik045", (string)SaveDataManager.user_id);
		Start("Title");
		Play("wait 1");
		// The ad lines are checked after the title has been started a second time.
		Assert.Contains("[ad] show BANNER BOTTOM", Out);
		Assert.Contains("[ad] show POPUP", Out);
	}

	[Fact]
	public void LeavingTheTitleGoesToTheOpeningFirstThenToWorldSelect()
	{
		Start("Title");
		Play("click Canvas/TapToStart", "wait 1");
		Assert.Equal("Opening", Application.loadedLevelName);
		// Once the opening is marked played, the same tap leads to WorldSelect instead.
		DataController.UpdatePlayedOpening(true);
		Start("Title");
		Play("wait 1", "click Canvas/TapToStart", "wait 1");
		Assert.Equal("WorldSelect", Application.loadedLevelName);
	}

	[Fact]
	public void OpeningPlaysSixCaptionsThenMarksItPlayed()
	{
		Start("Opening");
		Play("wait 2.5");
		Assert.Equal(1f, Find<Text>("Canvas/Text1").color.a, 2);
		// At most 12 tap-and-wait rounds, stopping once the scene changes, so a stuck opening
		// fails the next assert instead of looping on.
		for (int i = 0; i < 12 && Application.loadedLevelName == "Opening"; i++) Play("tap", "wait 4.5");
		Play("wait 1");
		Assert.Equal("Title", Application.loadedLevelName);
		Assert.True(DataController.IsPlayedOpening());
		Assert.NotEqual(0, DataController.GetAchievementCache() & (int)AchievementId.ViewOpening);
		Start("Opening");
		// Escape leaves the opening for WorldSelect.
		Play("key escape", "wait 1");
		Assert.Equal("WorldSelect", Application.loadedLevelName);
	}

	[Fact]
	public void WorldSelectShowsStarsAnnouncesOnceAndRefusesLockedWorlds()
	{
		// 0x7F sets seven bits, shown zero-padded as x 007; open_new_world = 2 calls for the
		// new-world notice.
		DataController.SetWorldAchieve(1, 0x7F);
		PlayerPrefs.SetInt("open_new_world", 2);
		Start("WorldSelect");
		Assert.Equal("x 007", Find<Text>("Canvas/Stars").text);
		Assert.NotNull(Find("Canvas/WorldNotification"));
		// World 3 is locked: no stage dialog opens and the last output line ends with se02_tap_no
		// at volume 1.
		Play("click Canvas/World3", "wait 2");
		Assert.Null(Find("Canvas/StageSelectDialog"));
		Assert.EndsWith("se02_tap_no volume 1", output.Last());
		// On the next visit the notice is not shown again.
		Start("WorldSelect");
		Assert.Null(Find("Canvas/WorldNotification"));
		Play("click Canvas/Back", "wait 1");
		Assert.Equal("Title", Application.loadedLevelName);
	}

	[Fact]
	public void StageSelectRefusesLockedStagesAndLoadsTheConfirmedOne()
	{
		Start("WorldSelect");
		// With nothing cleared, Stage12 is locked and its click opens no confirm dialog.
		Play("click Canvas/World1", "wait 2", "click Canvas/StageSelectDialog/Frame/Stage12", "wait 1");
		Assert.Null(Find("Canvas/StageConfirmDialog"));
		Play("click Canvas/StageSelectDialog/Frame/Stage11", "wait 1");
		// A stage never cleared shows star_off for its first star.
		Assert.Equal("star_off", Find<Image>("Canvas/StageConfirmDialog/Frame/Star1").sprite.name);
		Play("click Canvas/StageConfirmDialog/Frame/Start", "wait 1");
		Assert.Equal("Stage1-11", Application.loadedLevelName);
	}

	[Fact]
	public void CrashingTastesTheSweetCostsALifeAndRespawnsAfterATap()
	{
		Start("Stage1-11");
		// Taking Item1 turns the first coin icon to the coin sprite.
		Play("wait 1", "tap", "enter Course/Item1");
		Assert.Equal("coin", Find<Image>("GameInfo/Coin1").sprite.name);
		// Passing the checkpoint, then hitting the launcher, attaches it under the player's sweet.
		Play("enter Course/CheckPoint", "hit Course/Launcher", "wait 2");
		Assert.NotNull(Find("Player/Sweet/Launcher"));
		// Hitting the floor ends the carry: after 6 s the sweet is gone, 4 lives are left, the
		// player stands at (20, 1, 0) and the candy sound has played.
		Play("hit Stage/Ground/Floor", "wait 6");
		Assert.Null(Find("Player/Sweet"));
		Assert.Equal(4, PlayerController.Current.CurrentLife);
		Assert.Equal(new Vector3(20, 1, 0), PlayerController.Current.transform.position);
		Assert.Contains("se20_chewing_candy", Out);
		// A tap after the respawn puts the player in Flap mode.
		Play("tap", "wait 0.2");
		Assert.Equal(PlayerMode.Flap, PlayerController.Current.mode);
	}

	[Fact]
	public void ClearingAStageSavesStarsOpensTheNextWorldAndGoesOn()
	{
		// Worked total: 1-11 plain gives 1 star, 1-13 with both flags 3, and 1-12 taken with all
		// three items shows Star3 on, so the reloaded total is 1 + 3 + 3 = 7, enough to open world
		// 2.
		DataController.ClearStage(1, 11, false, false);
		DataController.ClearStage(1, 13, true, true);
		Start("Stage1-12");
		Play("wait 1", "tap", "enter Course/Item1", "enter Course/Item2", "enter Course/Item3", "enter Course/Goal", "wait 10");
		Assert.Equal("star_on", Find<Image>("GameInfo/ClearDialog/Frame/Achievement/Star3").sprite.name);
		PlayerPrefs.Reload();
		Assert.Equal(7, DataController.CountAllStar());
		Assert.Equal(2, DataController.GetOpenNewWorld());
		// Next loads the following stage, 1-13.
		Play("click GameInfo/ClearDialog/Frame/Next", "wait 1");
		Assert.Equal("Stage1-13", Application.loadedLevelName);
	}

	[Fact]
	public void PauseFreezesThePlayerAndResumes()
	{
		Start("Stage1-11");
		// Escape during play pauses and opens the pause dialog.
		Play("wait 1", "tap", "key escape", "wait 1");
		Assert.True(Taste.IsPaused);
		Assert.NotNull(Find("GameInfo/PauseDialog"));
		var position = PlayerController.Current.transform.position;
		// The player must not move during a paused second, and must move again after Resume.
		Play("wait 1");
		Assert.Equal(position, PlayerController.Current.transform.position);
		Play("click GameInfo/PauseDialog/Frame/Resume", "wait 1");
		Assert.False(Taste.IsPaused);
		Assert.NotEqual(position, PlayerController.Current.transform.position);
		// Losing focus pauses as well.
		Play("focus off");
		Assert.True(Taste.IsPaused);
	}

	[Fact]
	public void GimmicksMoveNearThePlayerAndTriggersAndGroupsStartTogether()
	{
		// The scene is loaded directly and the Explosion's bomb set to null before the first wait.
		Engine.LoadScene("Stage1-11");
		Find<Explosion>("Course/Explosion").bomb = null;
		Play("wait 1", "tap", "wait 1");
		// Orbit has not turned a second after the start tap and has turned ten seconds later.
		Assert.Equal(0f, Find("Course/Orbit").transform.localEulerAngles.z);
		Play("wait 10");
		Assert.NotEqual(0f, Find("Course/Orbit").transform.localEulerAngles.z);
		// An inactivated clone of Orbit has its collider disabled.
		var clone = Find<Gimmick>("Course/Orbit").Clone().GetComponent<Gimmick>();
		clone.InActivate();
		Assert.False(clone.GetComponent<D2D_SpriteCollider>().enabled);
		var lineMove2 = Find("Course/LineMove2").transform.position;
		// LineMove2 holds still until Course/Trigger is entered, which also fires a bullet found
		// left of x = 44.
		Play("wait 1");
		Assert.Equal(lineMove2, Find("Course/LineMove2").transform.position);
		Play("enter Course/Trigger", "wait 1");
		Assert.NotEqual(lineMove2, Find("Course/LineMove2").transform.position);
		Assert.True(Find("Bullet(Clone)").transform.position.x < 44f);
		Play("wait 9");
		// GroupLeft and GroupRight start together, so they show the same rotation.
		Assert.NotEqual(0f, Find("Course/GroupLeft").transform.localEulerAngles.z);
		Assert.Equal(Find("Course/GroupLeft").transform.localEulerAngles, Find("Course/GroupRight").transform.localEulerAngles);
	}

	[Fact]
	public void EndingPlaysSixteenCaptionsMarksItAndReturnsToTitle()
	{
		Start("Ending");
		// Escape 2.5 s into the ending does not leave it; only the 16 tap rounds do, stopping once
		// the scene changes.
		Play("wait 2.5", "key escape", "wait 1");
		Assert.Equal("Ending", Application.loadedLevelName);
		for (int i = 0; i < 16 && Application.loadedLevelName == "Ending"; i++) Play("tap", "wait 4.6");
		Play("wait 1");
		Assert.Equal("Title", Application.loadedLevelName);
		Assert.True(DataController.IsPlayedEnding());
	}

	[Fact]
	public void TutorialShowsTwoPagesOfLoopingHints()
	{
		Start("WorldSelect");
		Play("click Canvas/Tutorial", "wait 2");
		// Hint1 must have moved within half a second.
		var hint = Find("Canvas/TutorialDialog/Frame/Page1/Hint1").transform.localPosition;
		Play("wait 0.5");
		Assert.NotEqual(hint, Find("Canvas/TutorialDialog/Frame/Page1/Hint1").transform.localPosition);
		// After Next and 6.75 s, page 1 is gone and Hint5 on page 2 sits at exactly (-90, 10, 0).
		Play("click Canvas/TutorialDialog/Frame/Next", "wait 6.75");
		Assert.Null(Find("Canvas/TutorialDialog/Frame/Page1"));
		Assert.Equal(new Vector3(-90, 10, 0), Find("Canvas/TutorialDialog/Frame/Page2/Hint5").transform.localPosition);
	}

	[Fact]
	public void GalleryPiecesUnlockWithStars()
	{
		// 0x3FFFF and 0xFFF set 18 + 12 = 30 bits: image 1's sixth mask is gone while the seventh
		// still asks for 35 and its Lock text reads ?.
		DataController.SetWorldAchieve(1, 0x3FFFF);
		DataController.SetWorldAchieve(2, 0xFFF);
		Start("WorldSelect");
		Play("click Canvas/Gallery", "wait 1");
		Assert.Equal("?", Find<Text>("Canvas/GalleryDialog/Frame/Image1/Lock").text);
		Play("click Canvas/GalleryDialog/Frame/Image1", "wait 1");
		Assert.Null(Find("Canvas/GalleryImage1/Frame/Mask6"));
		Assert.Equal("35", Find<Text>("Canvas/GalleryImage1/Frame/Mask7/Condition/count").text);
		Play("click Canvas/GalleryDialog/Frame/Opening", "wait 1");
		Assert.Equal("Opening", Application.loadedLevelName);
	}

	[Fact]
	public void OptionsSwitchSoundAndKeepItShowCopyrightAndOpenPages()
	{
		Start("Title");
		Play("wait 1", "click Canvas/Option", "click Canvas/OptionDialog/Frame/BGM", "click Canvas/OptionDialog/Frame/Copyright", "wait 1");
		Assert.StartsWith("はらぺこフェアリー", Find<Text>("Canvas/CopyrightDialog/Frame/Information").text);
		Play("click Canvas/OptionDialog/Frame/Agreement", "click Canvas/OptionDialog/Frame/Review", "wait 1");
		Assert.Contains("[url] http://127.0.0.1:8765/kiyaku", Out);
		Assert.Contains("[url] market://details?id=jp.co.dortedor.harapeko", Out);
		// After a reload BGM is still off and its button shows option_off.
		PlayerPrefs.Reload();
		Assert.False(DataController.GetBGMStatus());
		Assert.Equal("option_off", Find<Button>("Canvas/OptionDialog/Frame/BGM").image.sprite.name);
		Play("click Canvas/OptionDialog/Frame/BGM");
	}

	[Fact]
	public void TransferCodeRoundTripRestoresProgressAndReportsErrors()
	{
		// Issues a code for one save, then restores it in a fresh prefs folder, first with a wrong
		// password and then with the right one.
		using (var server = new ServerFixture()) {
			DataController.SetWorldAchieve(1, 7);
			DataController.SetMicStatus(true);
			Start("Title");
			Play("wait 1", "click Canvas/Option", "click Canvas/OptionDialog/Frame/Relation", "click Canvas/RelationDialog/Frame/Get",
				"click Canvas/ShowRelationConfirmDialog/Frame/Confirm", "wait 1");
			string code = Find<Text>("Canvas/ShowRelationDialog/Frame/Code").text, password = Find<Text>("Canvas/ShowRelationDialog/Frame/Password").text;
			Assert.Matches("^[0-9]{9}$", code);

			// An empty prefs folder plays the second device.
			Environment("fresh");
			Start("Title");
			Play("wait 1", "click Canvas/Option", "click Canvas/OptionDialog/Frame/Relation", "click Canvas/RelationDialog/Frame/Input",
				"click Canvas/InputRelationConfirmDialog/Frame/Confirm", "wait 1",
				"type Canvas/InputRelationDialog/Frame/Code " + code, "type Canvas/InputRelationDialog/Frame/Password wrong0000",
				"click Canvas/InputRelationDialog/Frame/Load", "wait 1");
			// A wrong password gives the message beginning "the transfer code or password".
			Assert.StartsWith("引き継ぎコードまたはパスワードが", Find<Text>("MessageBoxCanvas(Clone)/MessageBox(Clone)/Frame/Message").text);
			Play("click MessageBoxCanvas(Clone)/MessageBox(Clone)/Frame/Buttons/OK", "wait 1",
				"type Canvas/InputRelationDialog/Frame/Password " + password, "click Canvas/InputRelationDialog/Frame/Load", "wait 1",
				"click MessageBoxCanvas(Clone)/MessageBox(Clone)/Frame/Buttons/OK", "wait 2");
			// After a reload, world 1's value 7 and the mic setting are back from the server.
			PlayerPrefs.Reload();
			Assert.Equal(7, DataController.GetWorldAchieve(1));
			Assert.True(DataController.GetMicStatus());

			// With the server stopped, asking for a code shows "could not connect to the server".
			server.Stop();
			Play("wait 1", "click Canvas/Option", "click Canvas/OptionDialog/Frame/Relation", "click Canvas/RelationDialog/Frame/Get",
				"click Canvas/ShowRelationConfirmDialog/Frame/Confirm", "wait 1");
			Assert.Equal("サーバーに\n接続できませんでした", Find<Text>("MessageBoxCanvas(Clone)/MessageBox(Clone)/Frame/Message").text);
		}
	}

	/// <summary>
	/// Points UNITY_PREFS_DIR at a named subfolder of prefsDir and drops cached values, so the next
	/// PlayerPrefs read uses that folder's file.
	/// </summary>
	void Environment(string name)
	{
		System.Environment.SetEnvironmentVariable("UNITY_PREFS_DIR", Path.Combine(prefsDir, name));
		PlayerPrefs.Reload();
	}

	[Fact]
	public void RecordingKeepsTheMicStartsAfterTheDialogAndSharesTheTake()
	{
		Start("Title");
		// Recording is not on right after the Start click, only once a wait has passed; the mic
		// choice is saved.
		Play("wait 1", "click Canvas/Rec", "click Canvas/RecDialog/Frame/Mic", "click Canvas/RecDialog/Frame/Start");
		Assert.False(LobiManager.isRec);
		Play("wait 1");
		Assert.True(LobiManager.isRec);
		Assert.True(DataController.GetMicStatus());
		// Start while recording, then Watch, stops it and prints the share and watch lines.
		Play("click Canvas/Rec", "click Canvas/RecDialog/Frame/Start", "click Canvas/RecDialog/Frame/Watch");
		Assert.False(LobiManager.isRec);
		Assert.Contains("[rec] share はらぺこフェアリー", Out);
		Assert.Contains("[rec] watch view", Out);
	}

	[Fact]
	public void SignInReportsAchievementsKeptWhileSignedOut()
	{
		Start("Title");
		Play("wait 1", "click Canvas/Dortedor", "wait 1");
		Assert.Contains("[url] http://www.dortedor.example/", Out);
		// ACHIEVEMENT_ID_01 is not reported while signed out; signing in reports it at 100 and
		// disables the sign-in button.
		Assert.DoesNotContain("ACHIEVEMENT_ID_01", Out);
		Play("click Canvas/googleplus");
		Assert.Contains("[social] achievement ACHIEVEMENT_ID_01 100", Out);
		Assert.False(Find<Button>("Canvas/googleplus").interactable);
		Play("click Canvas/Achievement", "wait 1");
		Assert.Contains("[social] achievements list: ACHIEVEMENT_ID_01", Out);
	}

	[Fact]
	public void ShareSendsTheGamesPost()
	{
		Start("Title");
		Play("wait 1", "click Canvas/Share", "wait 1");
		// The post is the description, the web site and two hashtags.
		Assert.Contains("[share] " + Taste.Description + " " + Taste.WebSite + " #はらぺこフェアリー #げーむこうぼう", Out);
	}

	[Fact]
	public void EscapeOnTitleAsksAndQuitsOnYes()
	{
		Start("Title");
		// Cancel keeps the game running; OK sets Engine.QuitRequested through Application.Quit.
		Play("wait 1", "key escape", "wait 1", "click MessageBoxCanvas(Clone)/MessageBox(Clone)/Frame/Buttons/Cancel", "wait 1");
		Assert.False(Engine.QuitRequested);
		Play("key escape", "wait 1", "click MessageBoxCanvas(Clone)/MessageBox(Clone)/Frame/Buttons/OK", "wait 1");
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void SoundPlaysAtItsVolumesAndStaysMutedWhenSwitchedOff()
	{
		Start("Title");
		Play("wait 1", "click Canvas/Option", "click Canvas/OptionDialog/Frame/SE");
		// Output is cleared so only the Review click is checked for sound lines while SE is off.
		output.Clear();
		Play("click Canvas/OptionDialog/Frame/Review");
		Assert.DoesNotContain("[sound]", Out);
		Play("click Canvas/OptionDialog/Frame/SE", "click Canvas/OptionDialog/Frame/BGM");
		Start("Stage1-11");
		// With BGM off the stage music still starts, at volume 0 and looping.
		Assert.Contains("[sound] bgm01_playing volume 0 loop", Out);
		Play("click Canvas/Option");
		// Turns BGM back on, undoing the switch above.
		TasteSound.MuteBGM(false);
	}

	[Fact]
	public void ZucksAdComponentsShowOnStartAndHideWhenDestroyed()
	{
		var banner = new GameObject("Banner");
		banner.AddComponent<ZucksAdStartShowBanner>();
		banner.AddComponent<ZucksAdStartShowInterstitial>();
		// One Step shows both ads; after Destroy, the next Step hides them.
		Engine.Step();
		Assert.Contains("[ad] zucks banner show", Out);
		Assert.Contains("[ad] zucks interstitial show", Out);
		Object.Destroy(banner);
		Engine.Step();
		Assert.Contains("[ad] zucks banner hide", Out);
		Assert.Contains("[ad] zucks interstitial hide", Out);
	}

	[Fact]
	public void AccountSignsUpOnceThenPassesTheStatusCheck()
	{
		using (new ServerFixture()) {
			string id = null; bool? signUp = null;
			// The first initialize signs up a user whose id starts with "user" and saves it; the
			// second, with that id saved, does not sign up again.
			TasteConnect.ForceInitialize((user, isSignUp) => { id = user; signUp = isSignUp; });
			Engine.Run(0.1f);
			Assert.True(signUp);
			Assert.StartsWith("user", id);
			PlayerPrefs.Reload();
			Assert.Equal(id, (string)SaveDataManager.user_id);
			TasteConnect.ForceInitialize((user, isSignUp) => { id = user; signUp = isSignUp; });
			Engine.Run(0.1f);
			Assert.False(signUp);
		}
	}
}

/// <summary>The game server stand-in on a free loopback port, with the game's server setting pointed at it.</summary>
public sealed class ServerFixture : System.IDisposable
{
	readonly GameServer server = new GameServer();
	readonly string setting = Path.Combine(System.AppContext.BaseDirectory, "Resources", "Settings", "server.txt");
	readonly string saved;

	/// <summary>
	/// Binds port 0 so the system picks a free loopback port, releases it, writes its URL into
	/// server.txt and starts the server there; the old setting is kept for Dispose to write back.
	/// </summary>
	public ServerFixture()
	{
		var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		probe.Start();
		int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		saved = File.ReadAllText(setting);
		var url = "http://127.0.0.1:" + port + "/";
		File.WriteAllText(setting, url);
		server.Start(url);
	}

	public void Stop() => server.Stop();

	public void Dispose()
	{
		server.Stop();
		File.WriteAllText(setting, saved);
	}
}
