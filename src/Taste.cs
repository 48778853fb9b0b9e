/*
 * A static hub for game-wide state and helpers: tap detection that ignores UI presses, stage
 * numbering, pause state, screen fades and scene loading, message boxes, and deferred calls.
 * Initialize runs its setup once: it breaks a dummy gimmick, initializes the Android side and
 * calls Reset. LoadLevel fades out through a shared InputJammer, which also turns taps off. It
 * then starts OnFade, which loads the scene and fades back in, and isLoadingLevel blocks
 * overlapping loads until that fade-in ends. The isPaused flag set by Pause and Resume is read by
 * IsTapped, GetTappedUIObject and WaitForSeconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Cute;
using Garvevik;

public class Taste {
	static Canvas messageBoxCanvas = null;

	//----------
	public static readonly string Title = "はらぺこフェアリー";
	public static readonly string Description = "可愛い妖精をタップで操作！　お菓子の世界を一緒に冒険しよう！";
	public static readonly string WebSite = "http://draberel.example/product/harapeko/";

	//----------
	private static bool tapEnabled = true;
	public static bool TapEnabled {
		get { return tapEnabled; }
		set { tapEnabled = value; }
	}

	//----------
	public static readonly int WorldCount = 7;
	public static readonly int StagePerWorld = 6;
	public static readonly int StarPerStage = 3;
	/// <summary>
	/// Total stars across the game: 7 worlds × 6 stages × 3 stars = 126.
	/// </summary>
	public static readonly int AllStarCount = WorldCount * StagePerWorld * StarPerStage;

	//----------
	public static bool IsTapped() {
		// Only the frame in which the primary button goes down counts, so a held press returns
		// false. A press is also ignored while taps are disabled (during a fade) or while the game
		// is paused.
		if (TapEnabled && !IsPaused && Input.GetMouseButtonDown(0)) {
			Debug("MouseButtonDown", Time.frameCount);
			UnityEngine.EventSystems.EventSystem current = UnityEngine.EventSystems.EventSystem.current;
			if (current != null) {
				// A press over a UI object that is also the current selection counts as a UI
				// click, not a game tap. The loop repeats the check for each touch, because the
				// parameterless overload tests only the mouse pointer.
				if (current.IsPointerOverGameObject() && current.currentSelectedGameObject != null) {
					Debug("IsPointerOverGameObject", current.currentSelectedGameObject.name, Time.frameCount);
					return false;
				}

				foreach (var touch in Input.touches) {
					if (current.IsPointerOverGameObject(touch.fingerId) && current.currentSelectedGameObject != null) {
						Debug("IsPointerOverGameObject", current.currentSelectedGameObject.name, Time.frameCount);
						return false;
					}
				}
			}
			// With no EventSystem in the scene, every press counts as a tap.
			return true;
		}
		return false;
	}

	//----------
	public static GameObject GetTappedUIObject() {
		if (TapEnabled && !IsPaused && Input.GetMouseButtonDown(0)) {
			var current = UnityEngine.EventSystems.EventSystem.current;
			if (current != null) {
				var pointer = new UnityEngine.EventSystems.PointerEventData(current);
				// The mouse pointer is tested first, then each touch in order, and the first
				// pointer over UI decides the result. The returned object is the first entry of
				// RaycastAll's sorted hits. Unlike IsTapped, no selected object is required here.
				if (current.IsPointerOverGameObject()) {
					pointer.position = Input.mousePosition;
					var raycastResults = new List<UnityEngine.EventSystems.RaycastResult>();
					current.RaycastAll(pointer, raycastResults);
					if (raycastResults.Count > 0) {
						return raycastResults[0].gameObject;
					}
					return null;
				}

				foreach (var touch in Input.touches) {
					if (current.IsPointerOverGameObject(touch.fingerId)) {
						pointer.position = touch.position;
						var raycastResults = new List<UnityEngine.EventSystems.RaycastResult>();
						current.RaycastAll(pointer, raycastResults);
						if (raycastResults.Count > 0) {
							return raycastResults[0].gameObject;
						}
						return null;
					}
				}
			}
			return null;
		}
		return null;
	}

	//----------
	public static bool IsLastStage(StageInfo stage) {
		// A stage is the last of its world when the last decimal digit of StageNo is 3 (3, 13,
		// 23...). IsLastStage also requires world 7: world 7, StageNo 13 gives true; world 7,
		// StageNo 12 gives false.
		return stage.WorldNo == WorldCount && stage.StageNo % 10 == 3;
	}

	public static bool IsLastStageOfWorld(StageInfo stage) {
		return stage.StageNo % 10 == 3;
	}

	public static StageInfo GetNextStage(StageInfo stage) {
		if (IsLastStageOfWorld(stage)) {
			return null;
		}
		// Otherwise the next stage is in the same world with StageNo + 1, e.g. 1-1 becomes 1-2. At
		// a world's last stage the result is null, so callers must handle null.
		return new StageInfo { WorldNo = stage.WorldNo, StageNo = stage.StageNo + 1 };
	}

	public static string GetStageScene(int world, int stage) {
		// Scene name built from the numbers, e.g. world 2, stage 3 gives "Stage2-3".
		return "Stage" + world + "-" + stage;
	}

	public static string GetStageScene(StageInfo stage) {
		return GetStageScene(stage.WorldNo, stage.StageNo);
	}

	//----------
	// you must break the gimmick to stabilize processing
	static void BreakDummy() {
		// Loads the prefab and stamp texture from Resources and breaks the gimmick at the origin.
		// OnBreakDummy then destroys every fragment the break reports.
		var obj = Resources.Load("Prefabs/Break-Dummy") as GameObject;
		var dummy = GameObject.Instantiate(obj);
		var gimmick = dummy.GetComponent<Gimmick>();
		var texture = Resources.Load("Dummy-Stamp") as Texture2D;
		gimmick.Break(Vector2.zero, Vector2.one, texture, OnBreakDummy);
	}

	static void OnBreakDummy(List<GameObject> objects) {
		foreach (var obj in objects) {
			GameObject.Destroy(obj);
		}
	}

	//----------
	static bool isInitialized = false;
	public static bool IsInitialized { get { return isInitialized; } }

	public static void Initialize() {
		// The flag is set before any work, so later calls (for example from each
		// TasteCommon.Start) and re-entrant calls do nothing.
		if (!isInitialized) {
			isInitialized = true;

			BreakDummy();

			TasteAndroid.Initialize();

			Reset();
		}
	}

	//----------
	static bool isPaused = false;
	public static bool IsPaused { get { return isPaused; } }

	/// <summary>
	/// Unlike Unity's WaitForSeconds, this counts down only on frames where the game is not paused,
	/// yielding one frame per pass; 1 second at 60 fps takes about 60 unpaused frames. With seconds
	/// ≤ 0 it ends without yielding.
	/// </summary>
	public static IEnumerator WaitForSeconds(float seconds) {
		float delay = seconds;
		while (delay > 0) {
			if (!isPaused) {
				delay -= Time.deltaTime;
			}
			yield return null;
		}
	}

	//----------
	public static void Reset() {
		isPaused = false;
	}

	public static void Pause() {
		// The flag is set before the pausables are paused. Resume clears it only after resuming
		// them, so isPaused stays true while either call runs.
		isPaused = true;
		Pausable.PauseAll();
	}

	public static void Resume() {
		Pausable.ResumeAll();
		isPaused = false;
	}

	//----------
	public static void Debug(params object[] param) {
	}

	public static void Log(string str) {
	}

	//----------
	static string userId = null;

	public static void SetUserId(string userId) {
		Taste.userId = userId;
		SetSupportID(userId);
	}

	public static string GetUserId() {
		return userId;
	}

	//----------
	static void SetSupportID(string userId) {
	}

	//----------
	static InputJammer jammer = null;

	static void CreateJammer() {
		// The jammer is created lazily once and kept across scene loads. Its canvas sortingOrder
		// of 5 places it above canvases with a lower order.
		if (jammer == null) {
			jammer = InputJammer.Create();
			jammer.GetComponent<Canvas>().sortingOrder = 5;
			Object.DontDestroyOnLoad(jammer);
		}
 	}

	public static void FadeOut(float time, System.Action onFadeOut = null) {
		CreateJammer();
		// Taps are turned off at once and turned back on only in FadeIn's completion callback. A
		// FadeOut with no later FadeIn leaves taps disabled.
		TapEnabled = false;
		jammer.FadeOut(time, onFadeOut);
	}

	public static void FadeIn(float time, System.Action onFadeIn = null) {
		CreateJammer();
		jammer.FadeIn(time, () =>
		{
			TapEnabled = true;
			if (onFadeIn != null) onFadeIn();
		});
	}

	static bool isLoadingLevel = false;
	public static bool IsLoadingLevel { get { return isLoadingLevel; } }

	public static void LoadLevel(int index) {
		// While a load is in progress, further calls are ignored without notice. Ads are hidden
		// first, and OnFade starts on GarvevikSystem.Instance after the 0.4 s fade-out.
		if (!isLoadingLevel) {
			TasteOmotenashi.HideAd();
			isLoadingLevel = true;
			Taste.FadeOut(0.4f, () =>
			{
				GarvevikSystem.Instance.StartCoroutine(OnFade(index));
			});
		}
	}

	public static void LoadLevel(string name) {
		if (!isLoadingLevel) {
			TasteOmotenashi.HideAd();
			isLoadingLevel = true;
			Taste.FadeOut(0.4f, () =>
			{
				GarvevikSystem.Instance.StartCoroutine(OnFade(name));
			});
		}
	}

	static IEnumerator OnFade(int index) {
		if (LobiManager.isRec) LobiManager.Pause();
		// An active recording is paused, and one frame passes before popups are removed and the
		// scene loads.
		yield return null;
		PopupManager.RemoveAll();
		Application.LoadLevel(index);
		Taste.FadeIn(0.4f, () =>
		{
			// isLoadingLevel is cleared only when the fade-in completes, so the whole 0.4 s + 0.4
			// s window blocks new loads.
			isLoadingLevel = false;
		});
	}

	/// <summary>
	/// Same steps as the index overload, except that PopupManager.RemoveAll is not called.
	/// </summary>
	static IEnumerator OnFade(string name) {
		if (LobiManager.isRec) LobiManager.Pause();
		yield return null;
		Application.LoadLevel(name);
		Taste.FadeIn(0.4f, () =>
		{
			isLoadingLevel = false;
		});
	}

	public static void Reload() {
		// Reloads the current scene by index through the same fade path.
		LoadLevel(Application.loadedLevel);
	}

	public static void EscapeScene() {
		// On Title, a confirm dialog appears; OK schedules Quit after 0.5 s. On WorldSelect, the
		// Title scene loads. Other scenes do nothing.
		if (Application.loadedLevelName == "Title") {
			var messageBox = Taste.ShowMessage("ゲームを終了しますか？",
			                                   "はい", "いいえ",
			                                   result => {
				if (result == MessageBox.ResultType.OK) {
					Taste.DelayCall(Quit, 0.5f);
					return false;
				}
				return true;
			});
			messageBox.message.alignment = TextAnchor.MiddleCenter;
		}
		else if (Application.loadedLevelName == "WorldSelect") {
			Taste.LoadLevel("Title");
		}
	}

	public static void Quit() {
		Application.Quit();
	}

	//----------
	static void CreateMessageBoxCanvas() {
		// The canvas is created once and kept across scene loads, and every message box is
		// parented to it.
		if (messageBoxCanvas == null) {
			var objMessageBoxCanvas = Resources.Load<GameObject>("Prefabs/MessageBoxCanvas");
			var obj = GameObject.Instantiate(objMessageBoxCanvas);
			messageBoxCanvas = obj.GetComponent<Canvas>();
			Object.DontDestroyOnLoad(obj);
		}
	}

	static MessageBox CreateMessageBox() {
		CreateMessageBoxCanvas();
		var objMessageBox = Resources.Load<GameObject>("Prefabs/MessageBox");
		var obj = GameObject.Instantiate(objMessageBox);
		var messageBox = obj.GetComponent<MessageBox>();
		obj.transform.SetParent(messageBoxCanvas.transform, false);
		return messageBox;
	}

	// show message
	public enum ShowType {
		Default,
		Quick,
	}

	public static MessageBox ShowMessageWithoutButton(string message,
	                                                  ShowType type = ShowType.Default) {
		// The wrappers pass null for any button label they omit.
		return ShowMessage(message, null, null,
		                   null, null, type);
	}

	public static MessageBox ShowMessageWithOk(string message, string ok,
	                                           MessageBox.ButtonDownCallback onButtonDown = null,
	                                           MessageBox.CloseCallback onClose = null,
	                                           ShowType type = ShowType.Default) {
		return ShowMessage(message, ok, null,
		                   onButtonDown, onClose, type);
	}

	public static MessageBox ShowMessageWithCancel(string message, string cancel,
	                                               MessageBox.ButtonDownCallback onButtonDown = null,
	                                               MessageBox.CloseCallback onClose = null,
	                                               ShowType type = ShowType.Default) {
		return ShowMessage(message, null, cancel,
		                   onButtonDown, onClose, type);
	}

	public static MessageBox ShowMessage(string message, string ok, string cancel,
	                                     MessageBox.ButtonDownCallback onButtonDown = null,
	                                     MessageBox.CloseCallback onClose = null,
	                                     ShowType type = ShowType.Default) {
		var obj = CreateMessageBox();
		if (type == ShowType.Default) {
			obj.Show(message, ok, cancel, onButtonDown, onClose);
		}
		else if (type == ShowType.Quick) {
			obj.ShowQuick(message, ok, cancel, onButtonDown, onClose);
		}
		return obj;
	}

	//----------
	public static MessageBox ShowLoadingMessage(string message) {
		MessageBox messageBox = null;
		GameObject loading = null;
		// A quick, button-less, centred box that shows the Loading prefab as its image and is
		// resized to fit it.
		messageBox = ShowMessageWithoutButton(message, ShowType.Quick);
		messageBox.message.alignment = TextAnchor.MiddleCenter;
		var loadingPrefab = Resources.Load("Prefabs/Loading") as GameObject;
		loading = GameObject.Instantiate(loadingPrefab);
		messageBox.SetImage(loading);
		messageBox.StretchSize();
		return messageBox;
	}

	//----------
	static void CallStartCoroutine(IEnumerator f) {
		// Runs on TasteCommon.Current when one exists. Otherwise a temporary object with a
		// CoroutineRunner runs it, and DeleteCall destroys that object afterwards.
		if (TasteCommon.Current != null) {
			TasteCommon.Current.StartCoroutine(f);
		}
		else {
			var obj = new GameObject("DelayCall");
			var mb = obj.AddComponent<CoroutineRunner>();
			mb.StartCoroutine(DeleteCall(f, obj));
		}
	}

	public static IEnumerator DeleteCall(IEnumerator f, GameObject obj) {
		// Yielding an IEnumerator runs it as a nested coroutine to completion. The null check
		// skips Destroy when the object is already gone.
		yield return f;
		if (obj != null) Object.Destroy(obj);
	}

	//----------
	public static void DelayCall(System.Action f) {
		CallStartCoroutine(DelayCallImpl(f));
	}

	static IEnumerator DelayCallImpl(System.Action f) {
		// Delays the action by exactly one frame.
		yield return null;
		f();
	}

	public static void DelayCall(System.Action f, float delay) {
		CallStartCoroutine(DelayCallImpl(f, delay));
	}

	static IEnumerator DelayCallImpl(System.Action f, float delay) {
		// Uses Unity's WaitForSeconds, so the delay runs in scaled time and ignores isPaused.
		yield return new WaitForSeconds(delay);
		f();
	}
}
