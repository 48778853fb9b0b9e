/*
 * Base class for dialogs. It shows and hides the dialog object with its Filter and Frame children,
 * and keeps a static list of open dialogs whose last entry is current. Show scales the frame in
 * from half size, and iTween then calls the overridable OnShow. The button handlers pass their
 * clicks to GameController.current.
 */
using UnityEngine;
using System.Collections.Generic;
using Garvevik;

public class DialogHandler : MonoBehaviour {
	public GameObject kamcord;

	private GameObject filter;
	private GameObject frame;
	// 表示中のダイアログを管理する配列
	private static List<DialogHandler> dialogs = new List<DialogHandler>();

	public GameObject GetFilter() {
		// A found child is cached. When the child is missing, null is returned and nothing is
		// cached, so the next call searches again.
		if (filter == null) {
			var filterTransform = transform.FindChild("Filter");
			if (filterTransform != null) {
				filter = filterTransform.gameObject;
			} else {
				return null;
			}			
		}
		return filter;
	}

	public GameObject GetFrame() {
		if (frame == null) {
			var frameTransform = transform.FindChild("Frame");
			if (frameTransform != null) {
				frame = frameTransform.gameObject;
			} else {
				return null;
			}
		}
		return frame;
	}
	
	// Use this for initialization
	void Start () {
		// The kamcord object is switched on only when LobiManager reports it is enabled and
		// recording and the field is assigned.
		if (LobiManager.IsEnabled () && LobiManager.IsRecording() && kamcord) {
			kamcord.SetActive (true);
		}
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Showing the same dialog twice adds it to the list twice, and each Hide removes one entry.
	/// </summary>
	public virtual void Show() {
		gameObject.SetActive(true);
		var filter = GetFilter();
		if (filter != null) {
			filter.SetActive(true);
		}
		var frame = GetFrame();
		// Without a Frame child no tween runs, so OnShow is never called.
		if (frame != null) {
			frame.SetActive(true);
			// ダイアログが現れる演出を行う			
			iTween.ScaleFrom(frame, iTween.Hash(
				"scale", frame.transform.localScale * 0.5f,
				"time", 0.2f,
				"easetype", iTween.EaseType.easeOutBack,
				"oncomplete", "OnShow",
				"oncompletetarget", gameObject));
		}		

		// 表示リストに自分を登録する
		dialogs.Add(this);
	}

	// OnShow
	// ダイアログが現れた後の処理を記述するときはこの関数をオーバーライドして記述
	virtual protected void OnShow() {
	}

	public virtual void Hide() {
		// 表示リストから自分を取り消す
		dialogs.Remove(this);
		gameObject.SetActive(false);
	}

	// 最上位のダイアログを返す
	public static DialogHandler current {
		// Returns the most recently shown dialog still in the list, or null when none is open;
		// GameController allows Escape to pause only on null.
		get {
			if (dialogs.Count > 0) {
				return dialogs[dialogs.Count - 1];
			}
			return null;
		}
	}

	public void OnResumeButtonClick () {
		GameController.current.OnResume ();
	}
	
	public void OnWorldButtonClick() {
		GameController.current.OnWorldSelect ();
	}
	
	public void OnRetryButtonClick() {
		GameController.current.OnRetry ();
	}

	public void OnNextButtonClick() {
		GameController.current.OnNextStage ();
	}

	public void OnEndingButtonClick() {
		GameController.current.OnEnding ();
	}
}
