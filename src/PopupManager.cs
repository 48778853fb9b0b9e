/*
 * Keeps the stack of open popups in one manager, which is created on first use; only the topmost
 * popup's filter is on. LateUpdate sends the Escape key to the top popup. With no popup and taps
 * enabled, it instead plays TapNo and escapes the scene. Popup turns this handling off while it
 * opens.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class PopupManager : MonoBehaviour
{
	private static PopupManager manager = null;
	private List<Popup> popupList = new List<Popup>();
	private bool isEscapeEnabled = true;

	private static PopupManager GetPopupManager()
	{
		if (manager == null) {
			GameObject go = new GameObject("Popup Manager");
			manager = go.AddComponent<PopupManager>();
		}
		return manager;
	}

	private void Awake()
	{
		// A second manager destroys only this component and leaves the first one current.
		if (manager != null) {
			GameObject.Destroy(this);
			return;
		}
		manager = this;
	}

	private void OnDestroy()
	{
		if (manager == this) {
			manager = null;
		}
	}

	private void LateUpdate()
	{
		if (isEscapeEnabled) {
			if (Taste.TapEnabled || popupList.Count > 0) {
				if (Input.GetKeyDown(KeyCode.Escape)) {
					if (popupList.Count > 0) {
						Popup popup = popupList[popupList.Count-1];
						popup.Escape();
					} else {
						TasteSound.PlaySE(SoundEffect.TapNo);
						Taste.EscapeScene();
					}
				}
			}
		}
	}

	public static void Add(Popup popup)
	{
        PopupManager manager = GetPopupManager();
		
		manager.popupList.ForEach(p => p.FilterOff());
		manager.popupList.Add(popup);
		popup.FilterOn();
	}

	public static void Remove(Popup popup)
	{
        PopupManager manager = GetPopupManager();
		
		manager.popupList.Remove(popup);
		// When the top popup is removed, the new top gets the filter back.
		if (manager.popupList.Count > 0) {
			Popup last = manager.popupList[manager.popupList.Count-1];
			last.FilterOn();
		}
		popup.FilterOff();
	}

	public static void SetEscapeEnable(bool enabled)
	{
		GetPopupManager().isEscapeEnabled = enabled;
	}

	public static void RemoveAll()
	{
		PopupManager manager = GetPopupManager();
		// Popups are destroyed directly, so their close callbacks do not run and taps are not
		// restored here.
		foreach (Popup popup in manager.popupList) {
			Destroy(popup.gameObject);
		}
		manager.popupList.Clear();
	}
}
