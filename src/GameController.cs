/*
 * Drives one stage. It loads sounds, indexes collectible items and reads past achievements, then
 * steps through the GameMode states via ChangeMode. A tap in Ready starts play, and life changes,
 * item pickups, pause and dialog buttons reach this class through the static current instance set
 * in Awake. On Result it works out the three achievements, saves them, reports them to
 * TasteOmotenashi and TasteSocial, and hands them to the clear dialog before showing it. Waits use
 * Taste.WaitForSeconds, and iTween callbacks name methods of this object by string.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class GameController : MonoBehaviour {
	// 現在存在している唯一のGameControllerインスタンス
	private static GameController controller;

	public GameObject player;
	public GameObject stage;
	public GameObject pauseDialog;
	public GameObject clearDialog;
	public GameObject gameOverDialog;
	private GameObject gameInfo;

	// プレイヤーのライフに関する変数群
	private int currentLife;
	private int maxLife;

	// ゲージ設定
	public GameObject gageBar;
	public Image gageEffect;
	// ゲージの最大の長さ
	private float gageWidth;

	// 現在とれるアイテムの最大数(ステージが終了するまでに取れるアイテムの数)
	private int maxItemCount;
	// 現在のアイテム取得数
	private int currentItemCount;
	// 取得したアイテムを表示するUIのリソースを保持しておく
	public Sprite itemSprite;
	// 取得したアイテムを表示するUIのインスタンスのリスト
	private List<GameObject> displayItems;
	private Dictionary<GameObject, int> itemIndexes = new Dictionary<GameObject, int>();

	// ステージ名表記系
	public Sprite[] worldTitles;
	public Sprite[] levelTitles;
	public Sprite[] stageNumbers;

	// 戦績
	private bool clearedStage = false;
	private bool clearedAllItem = false;
	private bool clearedNoMiss = false;
	private bool prevClearedStage = false;
	private bool prevClearedAllItem = false;
	private bool prevClearedNoMiss = false;

	// ポーズボタンへの参照
	private GameObject pauseButton;

	private GameMode mode;

	private string omotenashiOrderId = string.Empty;

	// 現在存在している唯一のGameControllerインスタンス
	public static GameController current {
		get {
			return controller;
		}
	}

	public GameMode Mode {
		get {
			return mode;
		}
	}

	public void ChangeMode(GameMode nextMode) {
		// 最後のモードの終了処理
		switch (mode) {
		case GameMode.Ready:
			break;
		case GameMode.Play:
			break;
		}

		// 次のモードの開始処理
		switch (nextMode) {
		case GameMode.Ready:
			StartReady();
			break;
		case GameMode.Play:
			StartPlay();
			break;
		case GameMode.GameOver:
			StartGameOver();
			break;
		case GameMode.Clear:
			StartClear();
			// Clear also hides the pause button, and OnPause refuses to pause in Clear.
			pauseButton.SetActive(false);
			break;
		case GameMode.Result:
			StartResult();
			break;
		}

		// The mode changes only after the start routine runs, so code inside each Start method
		// still sees the old mode.
		mode = nextMode;
	}

	// Use this for initialization
	void Awake () {
		// Set in Awake so other objects can reach current from their Start; OnDestroy clears it.
		controller = this;
		Gimmick.Reset();
		ExternalFixture.Clear();
		pauseButton = transform.FindChild("PauseButton").gameObject;
		pauseButton.SetActive(true);
	}
	
	// Use this for initialization
	void Start () {
		Taste.Initialize();
		// TasteSoundに音声をセットする
		TasteSound.SetSE(new SoundEffect[] {
			SoundEffect.Flap,
			SoundEffect.TapOk,
			SoundEffect.TapNo,
			SoundEffect.Chewing,
			SoundEffect.GetItem,
			SoundEffect.Pause,
			SoundEffect.Acrobat,
			SoundEffect.Banzai,
			SoundEffect.GetAchievement,
			SoundEffect.TapOkBig,
			SoundEffect.HitObject,
			SoundEffect.ChewingSoft,
			SoundEffect.Landing,
			SoundEffect.Rolling,
			SoundEffect.ChewingChoco1,
			SoundEffect.ChewingChoco2,
			SoundEffect.ChewingChoco3,
			SoundEffect.Rising,
			SoundEffect.GoalCracker,
			SoundEffect.ResultWindow,
			SoundEffect.ChewingCandy,
			SoundEffect.ChewingJelly,
		});
		TasteSound.SetBGM(new BackGroundMusic[] {
			BackGroundMusic.MainTheme,
			BackGroundMusic.Playing,
			BackGroundMusic.GameOver,
			BackGroundMusic.Goal,
		});
		TasteSound.Load();
		TasteSound.PlayBGM(BackGroundMusic.Playing, true);
		
		// チェックポインタ画像を非表示にする
		GameObject[] chkPoints = GameObject.FindGameObjectsWithTag ("CheckPoint");
		foreach (GameObject cp in chkPoints) {
			cp.GetComponent<SpriteRenderer> ().enabled = false;
		}



		// Timeディレイに依存しない演出をするため、
		// コルーチンがかかる下位のゲームオブジェクトではなく、直接GameControllerにコルーチンをかけている。

		gameInfo = this.gameObject;

		// ゲージを初期化
		gageEffect.CrossFadeAlpha(0, 0, true);
		// The bar's width at setup is the full-life width that OnUpdateLifeGage scales from.
		gageWidth = gageBar.GetComponent<RectTransform>().sizeDelta.x;

		// 取得可能なアイテムの数を取得する
		var allItems = new List<GameObject>(GameObject.FindGameObjectsWithTag("Item"));
		// ゲームオブジェクトを並び替える
		allItems.Sort(delegate(GameObject lhs, GameObject rhs) {
			var lPos = lhs.transform.position;
			return lPos.x.CompareTo(rhs.transform.position.x);
		}
		);

		maxItemCount = allItems.Count;

		for (int i = 0; i < maxItemCount; i++) {
			itemIndexes[allItems[i]] = i;
		}

		displayItems = new List<GameObject>();
		// 個数分UIを表示
		RectTransform rectTransform = gameInfo.GetComponent<RectTransform>();
		// There are only three slots, Coin1 to Coin3, and ShowGotItem ignores ranks 3 and higher.
		for (int i = 0; i < 3; i++) {
			var display = rectTransform.FindChild("Coin" + (i + 1));
			displayItems.Add(display.gameObject);
		}

		// ワールド・ステージ番号
		// ワールド中ステージ番号を計算する
		var controller = stage.GetComponent<StageController>();
		var nameTransform = gameInfo.transform.FindChild("StageName");
		// Example: worldNo 2 and stageNo 13 use worldTitles[1], levelTitles[0] and
		// stageNumbers[2]. A stageNo ending in 0, or any index out of range, throws and hides the
		// name; a null sprite hides it too.
		try {
			var worldTitle = worldTitles[controller.worldNo - 1];
			var levelTitle = levelTitles[controller.stageNo / 10 - 1];
			var stageTitle = stageNumbers[controller.stageNo % 10 - 1];
			if (worldTitle == null || levelTitle == null || stageTitle == null) {
				nameTransform.gameObject.SetActive(false);
			} else {
				nameTransform.FindChild("WorldTitle").GetComponent<Image>().sprite = worldTitle;
				nameTransform.FindChild("LevelTitle").GetComponent<Image>().sprite = levelTitle;
				nameTransform.FindChild("StageTitle").GetComponent<Image>().sprite = stageTitle;
			}
		} catch {
			nameTransform.gameObject.SetActive(false);
		}

		// 戦績を取得する
		var stageInfo = stage.GetComponent<StageController> ().Stage;
		prevClearedStage = DataController.GetAchievement(stageInfo.WorldNo, stageInfo.StageNo, AchieveEnum.clear);
		prevClearedAllItem = DataController.GetAchievement(stageInfo.WorldNo, stageInfo.StageNo, AchieveEnum.all_item_clear);
		prevClearedNoMiss = DataController.GetAchievement(stageInfo.WorldNo, stageInfo.StageNo, AchieveEnum.no_miss_clear);

		ChangeMode(GameMode.Ready);
		// The returned order id is kept for the later game-over and clear reports.
		omotenashiOrderId = TasteOmotenashi.StartStage(controller.worldNo, controller.stageNo);
	}

	void OnDestroy() {
		controller = null;
	}

	// Update is called once per frame
	void Update () {
		switch (mode) {
		case GameMode.Ready:
			if (Taste.IsTapped()) {
				ChangeMode(GameMode.Play);
			}
			break;
		}

		// 強制的にポーズする
		if (Input.GetKeyDown(KeyCode.Escape)) {
			// Escape pauses only when no dialog is open.
			if (DialogHandler.current == null) {
				OnPause();
			}
		}
	}

	private void StartReady() {
		Taste.Reset();

		// ゲーム開始前の処理
		currentItemCount = 0;
		var playerController = player.GetComponent<PlayerController>();
		currentLife = playerController.playerMaxLife;
		maxLife = playerController.playerMaxLife;

		// tap to start にゆっくりスケールするアニメーション
		var tapToStart = gameInfo.transform.FindChild("TapToStart").gameObject;
		tapToStart.SetActive(true);
		// The prompt ping-pongs between its scale and 0.8 every 0.8 s until StartPlay stops it.
		iTween.ScaleTo(tapToStart, iTween.Hash(
			"x", 0.8f,
			"y", 0.8f,
			"time", 0.8f,
			"islocal", true,
			"easetype", iTween.EaseType.linear,
			"looptype", iTween.LoopType.pingPong));
		// 主人公を「待機表示」にする
		player.GetComponent<PlayerController>().OnReady();
		stage.GetComponent<StageController>().OnReset();
	}

	private void StartPlay() {
		// ゲーム開始時の処理
		var tapToStart = gameInfo.transform.FindChild("TapToStart").gameObject;
		iTween.Stop(tapToStart);
		tapToStart.SetActive(false);
		var nameTransform = gameInfo.transform.FindChild("StageName");
		if (nameTransform != null) {
			nameTransform.gameObject.SetActive(false);
		}
		// 主人公を「走行開始」にする
		player.GetComponent<PlayerController>().OnStart();
	}

	private void StartGameOver() {
		// フィルタリング中ならば中断
		if (coroFadeGageEffect != null) {
			StopCoroutine(coroFadeGageEffect);
			gageEffect.CrossFadeAlpha(1f, 0.4f, true);
		}

		var stage = this.stage.GetComponent<StageController> ().Stage;
		TasteOmotenashi.StageGameOver (stage.WorldNo, stage.StageNo, this.omotenashiOrderId);

		// 主人公を「ゲームオーバー」にする
		player.GetComponent<PlayerController>().OnGameOver();

		// The music change and the game-over dialog come 1.4 s later.
		StartCoroutine (ShowGameOver ());
	}
	
	private IEnumerator ShowGameOver() {
		yield return StartCoroutine(Taste.WaitForSeconds(1.4f));
		TasteSound.StopBGM();
		TasteSound.PlayBGM(BackGroundMusic.GameOver, false);
		gameOverDialog.GetComponent<DialogHandler>().Show();
	}

	private void StartClear() {
		// ゴール時にBGMを変更する
		TasteSound.StopBGM();
		TasteSound.PlayBGM(BackGroundMusic.Goal, false);
		// 主人公を「クリア」にする
		player.GetComponent<PlayerController>().OnClear();

		var dialogController = clearDialog.GetComponent<ClearDialogHandler>();
		dialogController.ShowStageClear();
	}

	// 紙吹雪を表示する実験用関数
	private void PlayClearParticle() {
		var dialogController = clearDialog.GetComponent<ClearDialogHandler>();
		dialogController.PlayClearParticleOnce();
	}

	private void StartResult() {
		var player = this.player.GetComponent<PlayerController>();
		clearedStage = true;
		clearedAllItem = (currentItemCount == maxItemCount);
		// No-miss compares the player's own CurrentLife with its maximum, not this class's
		// currentLife.
		clearedNoMiss = (player.CurrentLife == player.playerMaxLife);
		var dialogController = clearDialog.GetComponent<ClearDialogHandler>();
		// The achievements must be handed over before Show, which reads them to choose which stars
		// to reveal.
		dialogController.SetPrevAchievement(AchievementType.StageClear, prevClearedStage);
		dialogController.SetPrevAchievement(AchievementType.AllItem, prevClearedAllItem);
		dialogController.SetPrevAchievement(AchievementType.NoMiss, prevClearedNoMiss);
		dialogController.SetCurrentAchievement(AchievementType.StageClear, clearedStage);
		dialogController.SetCurrentAchievement(AchievementType.AllItem, clearedAllItem);
		dialogController.SetCurrentAchievement(AchievementType.NoMiss, clearedNoMiss);

		// ゲームデータの保存
		var stageInfo = stage.GetComponent<StageController> ().Stage;
		// The stage record is updated here and then saved below.
		DataController.ClearStage(stageInfo.WorldNo, stageInfo.StageNo, clearedAllItem, clearedNoMiss);

		// セーブ
		Garvevik.SaveDataManager.Save();
		
		// おもてなし
		TasteOmotenashi.StageClear(stageInfo.WorldNo, stageInfo.StageNo, clearedAllItem, clearedNoMiss, omotenashiOrderId);
		if (Taste.IsLastStageOfWorld(stageInfo)) {
			TasteSocial.ReportWorldClear(stageInfo.WorldNo);
		}
		
		// 全スター取得の実績を報告する
		if (DataController.CountAllStar() == Taste.AllStarCount) {
			TasteSocial.ReportAchievement(AchievementId.GetAllStar);
		}
		
		// NEXTボタンのありなしを判定
		if (!Taste.IsLastStage(stageInfo)) {
			dialogController.Show(Taste.GetNextStage(stageInfo) != null);
		} else {
			// 全ステージクリアの表示を行う
			dialogController.ShowAllClear();
		}
		
		TasteSound.FadeInBGM(BackGroundMusic.MainTheme, 1f);

		dialogController.PlayClearParticle();
	}

	// ゲージを減らす
	public void UpdateLife(int life) {
		var playerController = player.GetComponent<PlayerController>();
		// Life is clamped to 0..playerMaxLife: with a maximum of 3, 5 becomes 3 and -1 becomes 0.
		// At 0 the gauge is not animated and the blink is left as it is; only currentLife is
		// updated.
		if (life < 0) {
			life = 0;
		} else if (life > playerController.playerMaxLife) {
			life = playerController.playerMaxLife;
		}
		if (life > 0) {
			// Tweens from the old life to the new one over 1.5 s, calling OnUpdateLifeGage with
			// each value.
			iTween.ValueTo(gageBar, iTween.Hash(
				"from", currentLife,
				"to", life,
				"time", 1.5f,
				"easetype", iTween.EaseType.easeInOutBack,
				"onupdate", "OnUpdateLifeGage",
				"onupdatetarget", this.gameObject));
			// ライフ数が1になったらゲージを点滅させる
			if (coroFadeGageEffect != null) {
				StopCoroutine(coroFadeGageEffect);
				gageEffect.CrossFadeAlpha(0, 0, true);
			}
			if (life == 1) {
				coroFadeGageEffect = StartCoroutine(FadeGageEffect());
			}
		}
		currentLife = life;
	}
	
	private Coroutine coroFadeGageEffect;
	
	// ゲージエフェクトの点滅を行うコルーチン
	private IEnumerator FadeGageEffect() {
		// Alternates alpha between 1 and 0.2 every 0.5 s until stopped.
		float deltaTime = 0.5f;
		while (true) {
			gageEffect.CrossFadeAlpha(1f, deltaTime, true);
			yield return StartCoroutine(Taste.WaitForSeconds(deltaTime));
			gageEffect.CrossFadeAlpha(0.2f, deltaTime, true);
			yield return StartCoroutine(Taste.WaitForSeconds(deltaTime));
		}
	}

	// UpdateLifeからゲージを更新するために呼び出される
	private void OnUpdateLifeGage(float value) {
		// One life maps to zero width. Example: with maxLife 3 and gageWidth 300, values 3, 2 and
		// 1 give widths of 300, 150 and 0.
		var w = gageWidth * (value - 1) / (maxLife - 1);
		var rectTransform = gageBar.GetComponent<RectTransform>();
		rectTransform.sizeDelta = new Vector2(w, rectTransform.sizeDelta.y);
	}

	// アイテム画面取得
	public void GetItem(GameObject item) {
		// The collider is disabled first so the item cannot be collected again during its 0.5 s
		// shrink.
		item.GetComponent<Collider2D>().enabled = false;
		currentItemCount++;
		TasteSound.PlaySE(SoundEffect.GetItem);
		// アイテムを画面に表示
		ShowGotItem(itemIndexes[item]);
		// アイテムを縮小後に消す
		iTween.ScaleTo(item, iTween.Hash(
			"x", 0f,
			"y", 0f,
			"time", 0.5f,
			"easeType", "easeOutBounce",
			"oncomplete", "OnGetItem",
			"oncompleteTarget", this.gameObject,
			"oncompleteparams", item));
	}
	
	/// <summary>
	/// Called by iTween after the shrink to hide the item.
	/// </summary>
	private void OnGetItem(GameObject item) {
		item.SetActive (false);
	}
	
	// 取得したアイテムを表示する
	private void ShowGotItem(int n) {
		if (n >= 0 && n < displayItems.Count) {
			// 背景側のイメージを描く
			displayItems[n].GetComponent<Image>().sprite = itemSprite;
			iTween.ScaleFrom(displayItems[n], iTween.Hash(
				"x", 0f,
				"y", 0f,
				"time", 0.5f,
				"easeType", "easeOutBounce"));
		}
	}
	
	/// <summary>
	/// Losing focus during Play pauses the game.
	/// </summary>
	void OnApplicationFocus(bool focusStatus) {
		// プレイ中以外は無視する
		if (!focusStatus && mode == GameMode.Play) {	
			// ゲームが始まった状態で戻ってきたらポーズする
			OnPause();
		}
	}
	
	// ゲームをポーズする
	public void OnPause() {
		// Ignored when already paused or after the goal.
		if (Taste.IsPaused) return;
		if (mode == GameMode.Clear) return;
		Taste.Pause();
		TasteSound.PlaySE(SoundEffect.Pause);
		TasteSound.ChangeBGMVolume(BackGroundMusic.Playing, 0.25f);
		// The local pauseDialog is the handler, while this.pauseDialog is the object; the dialog
		// shows achievements from before this attempt.
		var pauseDialog = this.pauseDialog.GetComponent<PauseDialogHandler>();
		this.pauseDialog.SetActive(true);
		pauseDialog.SetAchievement(AchievementType.StageClear, prevClearedStage);
		pauseDialog.SetAchievement(AchievementType.AllItem, prevClearedAllItem);
		pauseDialog.SetAchievement(AchievementType.NoMiss, prevClearedNoMiss);
		this.pauseDialog.GetComponent<DialogHandler>().Show();
	}
	
	// ゲームの再開を促す
	public void OnResume() {
		// Does nothing unless paused. The dialog is hidden, which takes it off the open list,
		// before Taste resumes.
		if (!Taste.IsPaused) return;
		TasteSound.PlaySE (SoundEffect.TapOk);
		TasteSound.ResetBGMVolume(BackGroundMusic.Playing);
		pauseDialog.GetComponent<DialogHandler>().Hide();
		Taste.Resume();
	}

	public void OnWorldSelect() {
		TasteSound.PlaySE (SoundEffect.TapNo);
		Taste.LoadLevel("WorldSelect");
	}
	
	// ステージのリスタートを行う
	public void OnRetry() {
		TasteSound.PlaySE(SoundEffect.TapOk);
		// Reloads the current scene by its index.
		Taste.LoadLevel(Application.loadedLevel);
	}
	
	// 次のステージに進む
	public void OnNextStage() {
		TasteSound.PlaySE(SoundEffect.TapOk);
		// ステージ情報を更新する
		var stageInfo = stage.GetComponent<StageController>().Stage;
		// The next stage's scene is looked up from the current stage info.
		var next = Taste.GetNextStage(stageInfo);
		var sceneName = Taste.GetStageScene(next);
		Taste.LoadLevel(sceneName);
	}

	// エンディングに進む
	public void OnEnding() {
		TasteSound.PlaySE(SoundEffect.TapOk);
		TasteSound.FadeOutBGM(1.0f);
		Taste.LoadLevel("Ending");
	}
}
