/*
 * Runs the stage-clear dialog's effects on top of DialogHandler: eight caption letters drop and
 * bounce, achievement stars are revealed and paired confetti particles fire. The caller records
 * previous and current achievements through the two setters before calling Show. Show marks
 * earlier stars at once and queues newly earned ones. The base Show's scale-in tween then leads to
 * OnShow, which reveals the queued stars one by one and starts the repeating caption bounce. Both
 * the letter sequence and the star sequence are chained through iTween oncomplete callbacks rather
 * than loops.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ClearDialogHandler : DialogHandler {
	public ParticleSystem clearParticle;

	private List<GameObject> captions;

	/// <summary>
	/// Indexed by (int)AchievementType; each array has three slots, so only values 0 to 2 fit.
	/// </summary>
	private bool[] prevAchieved = new bool [3];
	private bool[] achieved = new bool[3];
	private GameObject[] stars = new GameObject[3];

	// 演出用変数
	private List<GameObject> achieveStarList = new List<GameObject>();

	public void SetPrevAchievement(AchievementType type, bool star) {
		prevAchieved[(int)type] = star;
	}

	public void SetCurrentAchievement(AchievementType type, bool star) {
		achieved[(int)type] = star;
	}	

	void Awake() {
		captions = new List<GameObject>();
		// Text1 to Text8 are stored in that order, and the order sets each letter's animation
		// delay.
		for (int i=1;i<=8;i++) {
			captions.Add(transform.FindChild("Text" + i).gameObject);
		}
	}

	public void ShowStageClear() {
		gameObject.SetActive(true);
		var filter = GetFilter();
		filter.SetActive(false);
		var frame = GetFrame();
		frame.SetActive(false);
		// stage clear!文字を上から落とす演出をかける
		for (var i = 0; i < captions.Count; i++) {
			// Each letter falls from 320 units above its local position, with 0.3 s between
			// starts, so the eighth letter starts at 2.1 s.
			iTween.MoveFrom(captions [i], iTween.Hash(
				"y", 320f,
				"time", 1.0f,
				"delay", 0.3f * i,
				"islocal", true,
				"easetype", iTween.EaseType.easeOutBounce));
		}
	}

	public void AnimateStageClear() {
		// stage clear!文字をはねる演出をかける
		for (var i = 0; i < captions.Count; i++) {
			// Each letter rises 10 units over 0.3 s, starting 0.1 s after the previous one. Its
			// completion calls AnimateStageClear2 with the letter and a flag saying whether it is
			// the last.
			iTween.MoveTo(captions [i], iTween.Hash(
				"y", captions [i].transform.localPosition.y + 10f,
				"time", 0.3f,
				"delay", 0.1f * i,
				"islocal", true,
				"easetype", iTween.EaseType.easeInOutQuad,
				"oncomplete", "AnimateStageClear2",
				"oncompletetarget", gameObject,
				"oncompleteparams", new object [] {captions [i], i == captions.Count - 1}));
		}
	}

	public void AnimateStageClear2(object[] param) {
		var caption = param [0] as GameObject;
		var isLast = (bool)param [1];
		// stage clear!文字をはねる演出をかける
		if (!isLast) {
			iTween.MoveTo(caption, iTween.Hash(
				"y", caption.transform.localPosition.y - 10f,
				"time", 0.3f,
				"islocal", true,
				"easetype", iTween.EaseType.easeOutQuad));
		} else {
			// Only the last letter's return schedules the next round, 2 s later, so the bounce
			// repeats with no end condition here.
			iTween.MoveTo(caption, iTween.Hash(
				"y", caption.transform.localPosition.y - 10f,
				"time", 0.3f,
				"islocal", true,
				"easetype", iTween.EaseType.easeOutQuad,
				"oncomplete", "LoopAnimateStageClear",
				"oncompletetarget", gameObject));
		}
	}

	void LoopAnimateStageClear() {
		StartCoroutine(WaitStageClearAnimation());
	}

	private IEnumerator WaitStageClearAnimation() {
		yield return StartCoroutine(Taste.WaitForSeconds(2.0f));
		AnimateStageClear();
	}

	public override void Show() {
		Show (false);
	}

	public virtual void Show(bool nextStage) {
		for (int i = 0; i < 3; i++) {
			stars[i] = transform.FindChild("Frame/Achievement/Star" + (i + 1)).gameObject;
		}

		for (int i = 0; i < 3; i++) {
			// Stars earned earlier appear at once, and only stars new this time are queued for the
			// animated reveal. A star set in neither array stays unmarked.
			if (prevAchieved[i]) {
				// 演出をせずに過去に取ったスター加工する
				stars[i].GetComponent<AchievementStar>().isAchieved = true;
			} else if (achieved[i]) {
				// 今回とったスターを演出表示用のリストに登録する
				achieveStarList.Add(stars[i]);
			}
		}
		
		// ゲームのステージ進行状況に合わせて
		// NEXTボタンを表示・非表示にする
		var next = transform.FindChild("Frame/Next"); 
		if (next != null) {
			next.gameObject.SetActive(nextStage);
		}
		
		// Must come after the stars are sorted, because the base Show's tween leads to OnShow,
		// which consumes achieveStarList.
		base.Show();
	}

	protected override void OnShow() {
		base.OnShow();
		AchieveStar(achieveStarList);
		AnimateStageClear();
	}

	public void PlayClearParticle() {
		StartCoroutine(PlayClearParticleImpl(true));
	}

	public void PlayClearParticleOnce() {
		StartCoroutine(PlayClearParticleImpl(false));
	}

	IEnumerator PlayClearParticleImpl(bool loop) {
		ParticleSystem leftParticle = Instantiate(clearParticle);
		leftParticle.transform.SetParent(transform, false);
		ParticleSystem rightParticle =Instantiate(clearParticle);
		rightParticle.transform.SetParent(transform, false);
		// The second particle is mirrored across the dialog: its local x position and y rotation
		// are negated.
		rightParticle.transform.localPosition = new Vector3(
			-leftParticle.transform.localPosition.x,
			leftParticle.transform.localPosition.y,
			leftParticle.transform.localPosition.z);
		rightParticle.transform.localEulerAngles = new Vector3(
			leftParticle.transform.localEulerAngles.x,
			-leftParticle.transform.localEulerAngles.y,
			leftParticle.transform.localEulerAngles.z);
		// Each round fires the left particle, waits 1.4 s, fires the right one and waits 3 s; with
		// loop false it stops after one round. Switching the object off and on fires it again.
		while (true) {
			TasteSound.PlaySE(SoundEffect.GoalCracker);
			leftParticle.gameObject.SetActive(false);
			leftParticle.gameObject.SetActive(true);
			yield return StartCoroutine(Taste.WaitForSeconds(1.4f));
			TasteSound.PlaySE(SoundEffect.GoalCracker);
			rightParticle.gameObject.SetActive(false);
			rightParticle.gameObject.SetActive(true);
			yield return StartCoroutine(Taste.WaitForSeconds(3.0f));
			if (!loop) {
				break;
			}
		}
	}

	public void ShowAllClear() {
		// ゲームのステージ進行状況に合わせて
		// NEXTボタンを表示・非表示にする
		var next = transform.FindChild("Frame/Next"); 
		if (next != null) {
			next.gameObject.SetActive(false);
		}
		var ending = transform.FindChild("Frame/Ending"); 
		if (ending != null) {
			ending.gameObject.SetActive(true);
		}

		// Show() calls Show(false), which also keeps Next hidden.
		Show();
	}

	/// <summary>
	/// AchieveStar and OnStar call each other through oncomplete. The first star scales to 2x over
	/// 0.3 s, then OnStar removes it, marks it achieved and scales it back over 0.4 s. AchieveStar
	/// then takes the next star, and the chain stops when the list is empty.
	/// </summary>
	public void AchieveStar(List<GameObject> objs) {
		if (objs.Count > 0) {
			TasteSound.PlaySE(SoundEffect.GetAchievement);
			var obj = objs [0];
			iTween.ScaleTo (obj, iTween.Hash (
				"x", 2.0f,
				"y", 2.0f,
				"time", 0.3f,
				"easeType", "easeOutExpo",
				"oncomplete", "OnStar",
				"oncompleteTarget", gameObject,
				"oncompleteparams", objs));
		}
	}

	public void OnStar(List<GameObject> objs) {
		var obj = objs [0];
		// The list passed along is achieveStarList itself, so it empties as the stars are shown.
		objs.RemoveAt (0);
		obj.GetComponent<AchievementStar>().isAchieved = true;
		iTween.ScaleTo (obj, iTween.Hash ("x", 1.0f, "y", 1.0f, "time", 0.4f,
			"easeType", "easeOutExpo","oncomplete", "AchieveStar",
			"oncompleteTarget", gameObject, "oncompleteparams", objs));
	}
}
