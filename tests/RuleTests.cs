/*
 * Checks the game's rules by calling its classes directly, from save bits and unlock order to
 * curves, sound, pausing and popups, with only a few tests playing a scene. Private members are
 * reached through reflection: TasteConnect's callbacks are replaced so relation checks report into
 * local lists, and TweenGimmick's CalcRatio is invoked to sample curves.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Garvevik;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules the jobs rest on, related cases grouped.</summary>
public class RuleTests : TestBase
{
	[Fact]
	public void StageBitsUnlocksGalleryPiecesAndNotices()
	{
		// Bit 16 alone carries stage 23's no-miss flag.
		Assert.True(DataController.GetAchieveBit(1 << 16, 23, AchieveEnum.no_miss_clear));
		Assert.True(DataController.GetStageStatus(3, 11));
		Assert.False(DataController.GetStageStatus(3, 12));
		// A weaker second clear of 3-11 keeps its three stars; 3-12 opens but 3-21 does not.
		DataController.ClearStage(3, 11, true, true);
		DataController.ClearStage(3, 11, false, false);
		Assert.Equal(3, DataController.CountWorldStar(DataController.GetWorldAchieve(3)));
		Assert.True(DataController.GetStageStatus(3, 12));
		Assert.False(DataController.GetStageStatus(3, 21));
		// Clears in world 3 give no gallery notice; the three world 1 clears below give one.
		Assert.Equal(0, DataController.GetNewGalleryNotification());

		// Three plain clears (three stars) open 1-21 but not world 2; raising 1-12 to three stars,
		// five in all, opens world 2 and sets open_new_world to 2.
		DataController.ClearStage(1, 11, false, false);
		DataController.ClearStage(1, 12, false, false);
		DataController.ClearStage(1, 13, false, false);
		Assert.True(DataController.GetStageStatus(1, 21));
		Assert.False(DataController.GetWorldStatus(2));
		Assert.Equal(0, DataController.GetOpenNewWorld());
		Assert.Equal(1, DataController.GetNewGalleryNotification());
		DataController.ClearNewGalleryNotification();
		DataController.ClearStage(1, 12, true, true);
		Assert.True(DataController.GetWorldStatus(2));
		Assert.False(DataController.GetWorldStatus(3));
		Assert.Equal(2, DataController.GetOpenNewWorld());

		// Worlds 1 and 2 full (2 × 18 bits) give image 1 seven pieces; all seven full reach
		// Taste.AllStarCount and give 9 and 16 pieces for images 1 and 2.
		for (int w = 1; w <= 7; w++) DataController.SetWorldAchieve(w, w <= 2 ? 0x3FFFF : 0);
		Assert.Equal(7, DataController.GetGalleryImagePieceCount(1));
		for (int w = 1; w <= 7; w++) DataController.SetWorldAchieve(w, 0x3FFFF);
		Assert.Equal(Taste.AllStarCount, DataController.CountAllStar());
		Assert.Equal(9, DataController.GetGalleryImagePieceCount(1));
		Assert.Equal(16, DataController.GetGalleryImagePieceCount(2));
	}

	[Fact]
	public void OptionStringWritesAndChecksTheSettings()
	{
		// The middle digit is SE and the last the mic, as the relation test's 101 shows; other
		// characters or another length are refused and the settings stay as they were.
		Assert.Equal("110", DataController.GetOptionString());
		Assert.True(DataController.SetOptionString("011"));
		Assert.Equal("011", DataController.GetOptionString());
		Assert.False(DataController.SetOptionString("12x"));
		Assert.False(DataController.SetOptionString("1100"));
		Assert.Equal("011", DataController.GetOptionString());
	}

	/// <summary>
	/// Writes a private static field of TasteConnect, used here to swap in callbacks.
	/// </summary>
	static void SetStatic(string field, object value) =>
		typeof(TasteConnect).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);

	[Fact]
	public void RelationDataIsCheckedBeforeItIsTaken()
	{
		var errors = new List<string>();
		int[] worlds = null;
		SetStatic("onRelationError", (TasteConnect.ErrorCallback)(e => errors.Add(e.result_code)));
		SetStatic("onRelationData", (TasteConnect.RelationDataCallback)(w => worlds = w));
		var data = new Dictionary<string, object>();
		// Each world is 18 binary digits, here 7, so an accepted set gives 7 for all seven worlds.
		for (int i = 1; i <= 7; i++) data["world" + i] = "000000000000000111";
		data["option"] = "101";

		var shortWorld = new Dictionary<string, object>(data) { ["world3"] = "00000000000000011" };
		var badOption = new Dictionary<string, object>(data) { ["option"] = "1" };
		var missing = new Dictionary<string, object>(data);
		missing.Remove("world7");
		// A 17-digit world, a one-digit option and a missing world7 each give error 10000 and
		// change nothing: no worlds are passed on and SE stays on.
		foreach (var bad in new[] { shortWorld, badOption, missing }) TasteConnect.OnRelationData(bad);
		Assert.Equal(new[] { "10000", "10000", "10000" }, errors);
		Assert.Null(worlds);
		Assert.True(DataController.GetSEStatus());

		// The full set passes; option 101 turns SE off and the mic on.
		TasteConnect.OnRelationData(data);
		Assert.Equal(Enumerable.Repeat(7, 7), worlds);
		Assert.False(DataController.GetSEStatus());
		Assert.True(DataController.GetMicStatus());
		// Puts SE and mic back as they were before the accepted option string.
		TasteSound.MuteSE(false);
		TasteRec.SetMicEnabled(false);
	}

	[Fact]
	public void TransferFormChecksItsFields()
	{
		Start("Title");
		Play("wait 1", "click Canvas/Option", "click Canvas/OptionDialog/Frame/Relation", "click Canvas/RelationDialog/Frame/Input",
			"click Canvas/InputRelationConfirmDialog/Frame/Confirm", "wait 1");
		// Each row breaks one rule: empty code, empty password, an 8-digit code (the code message
		// wins though a password is filled), a password with a hyphen, a 7-character one.
		var cases = new[] {
			("", "", "引き継ぎコードを入力してください。"),
			("123456789", "", "パスワードを入力してください。"),
			("12345678", "abcdefgh", "不正な引き継ぎコードです。"),
			("123456789", "abc-defgh", "不正なパスワードです。"),
			("123456789", "abcdefg", "不正なパスワードです。"),
		};
		foreach (var (code, password, message) in cases) {
			Play("type Canvas/InputRelationDialog/Frame/Code " + code, "type Canvas/InputRelationDialog/Frame/Password " + password,
				"click Canvas/InputRelationDialog/Frame/Load");
			Assert.Equal(message, Find<Text>("Canvas/InputRelationDialog/Frame/Error").text);
		}
		// Errors stay in the form's Error text; no message box opens.
		Assert.Null(Find("MessageBoxCanvas(Clone)/MessageBox(Clone)"));
	}

	/// <summary>
	/// CalcRatio is private and static; it is read through the closed type TweenGimmick&lt;int&gt;,
	/// since methods of an open generic type cannot be invoked.
	/// </summary>
	static float Ratio(TweenType type, float r) => (float)typeof(TweenGimmick<int>)
		.GetMethod("CalcRatio", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { type, r });

	[Fact]
	public void TweenRatioCurves()
	{
		Assert.Equal(0.25f, Ratio(TweenType.Linear, 0.25f), 4);
		// EaseOutQuad: 1 − (1 − 0.25)² = 0.4375; EaseInOutQuad: 2 × 0.25² = 0.125 and 1 − 2 ×
		// 0.25² = 0.875.
		Assert.Equal(0.4375f, Ratio(TweenType.EaseOutQuad, 0.25f), 4);
		Assert.Equal(0.125f, Ratio(TweenType.EaseInOutQuad, 0.25f), 4);
		Assert.Equal(0.875f, Ratio(TweenType.EaseInOutQuad, 0.75f), 4);
		// Both waves peak at 1 a quarter period in; the triangular one reaches −1 at three
		// quarters.
		Assert.Equal(1f, Ratio(TweenType.TriangularWave, 0.25f), 4);
		Assert.Equal(-1f, Ratio(TweenType.TriangularWave, 0.75f), 4);
		Assert.Equal(1f, Ratio(TweenType.SineWave, 0.25f), 4);
		Assert.Equal(1f, Ratio(TweenType.EaseOutBounce, 1f), 4);
		// With the usual bounce curve, EaseInBounce(0.25) = 1 − EaseOutBounce(0.75) = 1 − 0.9727;
		// EaseOutBack overshoots past 1 before the end.
		Assert.Equal(0.0273f, Ratio(TweenType.EaseInBounce, 0.25f), 3);
		Assert.True(Ratio(TweenType.EaseOutBack, 0.7f) > 1f);
	}

	/// <summary>
	/// Finds the SoundController's AudioSource holding the named clip.
	/// </summary>
	static AudioSource Bgm(string clip) => SingletonMonoBehaviour<SoundController>.Instance.GetComponents<AudioSource>().First(s => s.clip != null && s.clip.name == clip);

	[Fact]
	public void SoundFadesAndMuteToggles()
	{
		TasteSound.SetBGM(BackGroundMusic.Ending);
		TasteSound.Load();
		// A 1 s fade-in from 0: halfway the volume is near 0.375, the range allowing for frame
		// steps, and at the end it is 0.75, which muting sets to 0 and unmuting restores.
		TasteSound.FadeInBGM(BackGroundMusic.Ending, 1f);
		var source = Bgm("bgm02_ending");
		Assert.Equal(0f, source.volume);
		Engine.Run(0.5f);
		Assert.InRange(source.volume, 0.3f, 0.45f);
		Engine.Run(0.6f);
		Assert.Equal(0.75f, source.volume, 3);
		TasteSound.MuteBGM(true);
		Assert.Equal(0f, source.volume);
		Assert.True(TasteSound.IsMutedBGM());
		TasteSound.MuteBGM(false);
		Assert.Equal(0.75f, source.volume, 3);
		// Fading out over 0.5 s stops the source; with SE muted PlaySE gives −1.
		TasteSound.FadeOutBGM(0.5f);
		Engine.Run(0.6f);
		Assert.False(source.isPlaying);
		TasteSound.MuteSE(true);
		Assert.Equal(-1, SingletonMonoBehaviour<SoundController>.Instance.PlaySE(new AudioClip()));
		TasteSound.MuteSE(false);
		// Both sound switches must be on again after the mutes were undone.
		Assert.False(DataController.GetBGMStatus() == false || DataController.GetSEStatus() == false);
	}

	/// <summary>
	/// An empty behaviour whose enabled flag shows what pausing does to scripts.
	/// </summary>
	class Mover : MonoBehaviour { }

	[Fact]
	public void PausablePausesSelectsFreezesAndResumes()
	{
		var go = new GameObject("Thing");
		var body = go.AddComponent<Rigidbody2D>();
		body.velocity = new Vector2(1, 0);
		body.gravityScale = 0;
		var mover = go.AddComponent<Mover>();
		var audio = go.AddComponent<AudioSource>();
		audio.enabled = false;
		var pausable = go.AddComponent<Pausable>();

		// PauseAll disables the script and makes the body kinematic at zero velocity; ResumeAll
		// gives the velocity back and leaves the audio source disabled, as it was before.
		Pausable.PauseAll();
		Assert.False(mover.enabled);
		Assert.True(body.isKinematic);
		Assert.Equal(Vector2.zero, body.velocity);
		Pausable.ResumeAll();
		Assert.True(mover.enabled);
		Assert.False(audio.enabled);
		Assert.Equal(1f, body.velocity.x);

		// Pausing only AudioSource leaves the script on and marks the Pausable PartlyPaused;
		// Resume of this one object then lifts a later PauseAll.
		pausable.SelectivePause(typeof(AudioSource));
		Assert.True(mover.enabled);
		Assert.Equal(PauseStatus.PartlyPaused, pausable.status);
		Pausable.PauseAll();
		pausable.Resume();
		Assert.False(body.isKinematic);
		Assert.Equal(1f, body.velocity.x);

		// Freeze disables the script in a way ResumeAll does not undo.
		pausable.Freeze();
		Assert.False(mover.enabled);
		Pausable.ResumeAll();
		Assert.False(mover.enabled);
	}

	[Fact]
	public void FixturesPinAndReleaseByPinMode()
	{
		Engine.LoadScene("Stage1-11");
		var least = Find("Course/Explosion").GetComponent<Gimmick>();
		var all = Find("Course/Expansion").GetComponent<Gimmick>();
		all.pinMode = PinMode.All;
		// Each gimmick gets a second fixture 10 units to its right; after a stamp at its centre,
		// Explosion stays active with one fixture left, while the PinMode.All one goes inactive
		// and its body stops being kinematic.
		foreach (var gimmick in new[] { least, all }) {
			var extra = new GameObject("Fixture2");
			extra.transform.SetParent(gimmick.transform, false);
			extra.transform.localPosition = new Vector3(10, 0, 0);
			extra.AddComponent<D2D_Fixture>();
		}
		Play("wait 1", "tap", "wait 11");
		Assert.True(least.IsActive && all.IsActive);
		foreach (var gimmick in new[] { least, all })
			gimmick.GetComponent<D2D_DestructibleSprite>().Stamp(gimmick.transform.position, Vector2.one, 0, null);
		Play("wait 0.1");
		Assert.True(least.IsActive);
		Assert.Single(least.GetComponentsInChildren<D2D_Fixture>());
		Assert.False(all.IsActive);
		Assert.False(all.GetComponent<Rigidbody2D>().isKinematic);
	}

	[Fact]
	public void LastLifeEndsInTheGameOverDialog()
	{
		Start("Stage1-11");
		Play("wait 1", "tap");
		// Each round crashes, lands, waits out the respawn and taps; five crashes use up the lives
		// (one crash leaves 4 in JobTests) and end in GameOver.
		string[] obstacles = { "Launcher", "Explosion", "Expansion", "Wind", "Orbit" };
		foreach (var obstacle in obstacles) Play("hit Course/" + obstacle, "wait 2", "hit Stage/Ground/Floor", "wait 6", "tap", "wait 0.1");
		Assert.Equal(GameMode.GameOver, GameController.current.Mode);
		Assert.NotNull(Find("GameInfo/GameOverDialog"));
		Play("click GameInfo/GameOverDialog/Frame/World", "wait 1");
		Assert.Equal("WorldSelect", Application.loadedLevelName);
	}

	[Fact]
	public void PopupsStackEscapeClosesTheTopAndCallbacksGetTheResult()
	{
		Start("Title");
		var results = new List<MessageBox.ResultType>();
		// The second box's r => false check keeps it open on Escape and OK; once SetButton drops
		// the check, OK closes it and reports OK, and the first box, faded under it, shows its
		// filter again and closes on Escape with Cancel.
		var first = Taste.ShowMessage("first", "OK", "Cancel", null, r => results.Add(r));
		var second = Taste.ShowMessage("second", "OK", null, r => false, r => results.Add(r));
		Play("wait 1");
		Assert.Equal(0f, first.filter.color.a);
		Assert.True(second.filter.color.a > 0f);
		Play("key escape", "wait 1");
		// A Unity object converts to true while it is not destroyed, so this asks whether the box
		// still exists.
		Assert.True(second);
		second.OnOkButtonDown();
		Play("wait 1");
		Assert.True(second);
		second.SetButton("OK", null, null, r => results.Add(r));
		second.OnOkButtonDown();
		Play("wait 1");
		Assert.False(second);
		Assert.Equal(new[] { MessageBox.ResultType.OK }, results);
		Assert.True(first.filter.color.a > 0f);
		Play("key escape", "wait 1");
		Assert.False(first);
		Assert.Equal(MessageBox.ResultType.Cancel, results[1]);
	}

	[Fact]
	public void DelayCallRunsWithoutTheCommonHost()
	{
		bool called = false;
		// The call fires within the second and leaves no object named DelayCall.
		Taste.DelayCall(() => called = true, 0.5f);
		Engine.Run(1f);
		Assert.True(called);
		Assert.Null(GameObject.Find("DelayCall"));
	}

	[Fact]
	public void NextStageAndLastStage()
	{
		// The next stage follows 12 with 13 but is null after 13 and after 23; only 7-23 counts as
		// last, and scene names read Stage<world>-<stage>.
		Assert.Equal(13, Taste.GetNextStage(new StageInfo { WorldNo = 1, StageNo = 12 }).StageNo);
		Assert.Null(Taste.GetNextStage(new StageInfo { WorldNo = 1, StageNo = 13 }));
		Assert.Null(Taste.GetNextStage(new StageInfo { WorldNo = 2, StageNo = 23 }));
		Assert.True(Taste.IsLastStage(new StageInfo { WorldNo = 7, StageNo = 23 }));
		Assert.False(Taste.IsLastStage(new StageInfo { WorldNo = 6, StageNo = 23 }));
		Assert.Equal("Stage2-13", Taste.GetStageScene(2, 13));
	}
}
