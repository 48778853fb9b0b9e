/*
 * A static wrapper over LobiManager for screen recording and its mic setting. Initialize loads the
 * saved recording and mic flags and marks availability as unchecked. GetEnabled answers from the
 * cache or starts CheckEnabled on a temporary runner, which Taste.DeleteCall removes afterwards.
 * Start, Stop and Upload check the recording state first, and Upload stops recording before
 * offering the share view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Cute;
using Garvevik;

public class TasteRec {
	static bool isMicEnabled = false;

	static bool isEnabled = false;
	static bool checkedEnabled = false;

	public static void Initialize() {
		isEnabled = DataController.GetRecStatus();
		isMicEnabled = DataController.GetMicStatus();
		checkedEnabled = false;
	}

	public static void GetEnabled(System.Action<bool> onGetEnabled = null) {
		if (checkedEnabled) {
			if (onGetEnabled != null) onGetEnabled(isEnabled);
		}
		else {
			var obj = new GameObject("GetRecEnabled");
			var mb = obj.AddComponent<CoroutineRunner>();
			mb.StartCoroutine(Taste.DeleteCall(CheckEnabled(onGetEnabled), obj));
		}
	}

	static IEnumerator CheckEnabled(System.Action<bool> onGetEnabled = null) {

		// Polls up to 30 times at 0.1 s, about 3 seconds. isEnabled is only ever set to true here,
		// so the value saved at Initialize stays when polling fails.
		for (int i = 0; i < 30; ++i) {
			if (LobiManager.IsEnabled()) {
				isEnabled = true;
				break;
			}

			yield return new WaitForSeconds(0.1f);
		}

		if (onGetEnabled != null) onGetEnabled(isEnabled);

		// Set only after the callback, so GetEnabled calls made before then start extra checks.
		checkedEnabled = true;
	}

	public static void SetMicEnabled(bool enabled) {
		// Applies the setting to the plugin, stores it and saves to disk.
		isMicEnabled = enabled;
		LobiManager.MicEnable = enabled;
		DataController.SetMicStatus(enabled);
		SaveDataManager.Save();
	}

	public static bool IsMicEnabled {
		get { return isMicEnabled; }
	}

	//----------
	public static void Start() {
		if (!LobiManager.isRec) {
			LobiManager.StartRecording();
		}
	}

	//----------
	public static void Stop() {
		if (LobiManager.isRec) {
			LobiManager.StopRecording();
		}
	}

	//----------
	public static void View() {
		LobiManager.ShowWatchView();
	}

	//----------
	public static void Upload() {
		Stop();

		// The share view opens only when a recording exists.
		if (LobiManager.hasRec) {
			LobiManager.ShowView(Taste.Title, Taste.Description, 0, string.Empty);
		}
	}

	//----------
	public static bool IsRecording { get { return LobiManager.isRec; } }
}
