/*
 * Base behaviour for modal popups that PopupManager stacks. Show or ShowQuick registers the popup,
 * turns global taps off while saving their old state, and resets the frame scale. Show also grows
 * the frame from half size and keeps Escape off until that tween ends. Close shrinks the frame to
 * half; when that finishes, OnCloseAnimation runs both close callbacks, restores taps, unregisters
 * and hides the popup. Subclasses gray out buttons through the DisableButton, EnableButton and
 * SetupButton helpers.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class Popup : MonoBehaviour
{
	/// <summary>
	/// Dimming alpha for the topmost popup's filter: 60/255, about 0.24.
	/// </summary>
	public static float filterAlpha = 60.0f/255.0f;

	public Image filter;
	public Image frame;
	public Button closeButton;
	
	private float openTime = 0.2f;
	private float closeTime = 0.2f;

	private Action OnClose;
	private bool storeTapEnabled;

	/// <summary>
	/// Zero until the first ShowQuick captures the frame's resting scale. Later shows restore it,
	/// since Close leaves the frame at half size.
	/// </summary>
	private Vector3 originalScale = Vector3.zero;

	/// <summary>
	/// The first onClick that DisableButton replaced on each button, kept so EnableButton can put
	/// it back.
	/// </summary>
	private Dictionary<Button, Button.ButtonClickedEvent> buttonOriginalOnClick = new Dictionary<Button, Button.ButtonClickedEvent>();
	
	protected virtual void Start()
	{
		if (closeButton != null) {
			if (closeButton.onClick == null) {
				closeButton.onClick = new Button.ButtonClickedEvent();
			}
			
			// Listeners set up in the scene are replaced by OnCloseClick.
			closeButton.onClick.RemoveAllListeners();
			closeButton.onClick.AddListener(OnCloseClick);

			PressEffect pressEffect = closeButton.GetComponent<PressEffect>();
			if (pressEffect != null) {
				pressEffect.buttonType = ButtonType.Negative;
			}
		}
	}

	public virtual void Escape()
	{
		OnCloseClick();
	}

	public virtual void Show(Popup parent, Action onClose = null)
	{
		if (parent != null && parent.IsClosing) {
			//			Cancel closing and show.
			OnCloseAnimation();
		} else {
			PopupManager.SetEscapeEnable(false);
			ShowQuick(parent, onClose);
			iTween.ScaleFrom(frame.gameObject, iTween.Hash("scale", frame.transform.localScale * 0.5f,
			                                               "time", openTime,
			                                               "easetype", iTween.EaseType.easeOutBack,
			                                               "oncomplete", "OnShowComplete",
			                                               "oncompletetarget", gameObject));
		}
	}

	private void OnShowComplete ()
	{
		PopupManager.SetEscapeEnable(true);
	}

	public virtual void ShowQuick(Popup parent, Action onClose = null)
	{
		if (parent != null && parent.IsClosing) {
//			Cancel closing and show.
			OnCloseAnimation();
		} else {
			isClosing = false;

			// Vector3.zero has magnitude 0, so this holds only before the first capture, unless
			// the frame's own scale is near zero.
			if (originalScale.magnitude < 0.01f) {
				originalScale = frame.transform.localScale;
			}
			
			storeTapEnabled = Taste.TapEnabled;
			Taste.TapEnabled = false;
			
			// A no-op default keeps OnClose non-null. The callback passed to Close goes to
			// OnClose2 instead.
			OnClose = onClose ?? new Action(DefaultOnClose);
			PopupManager.Add(this);
			frame.transform.localScale = originalScale;
		}
	}

	public bool IsClosing {
		get { return isClosing; }
	}

	private bool isClosing = false;

	private Action OnClose2;
    public virtual void Close(Action onClose = null)
	{
		if (isClosing) {
//			In this case, animation called OnCloseAnimation isn't finished,
//			and called again by a rapid succession of times.
//			The second time, ignore it.
			return;
		}

		// Set before the tween, so OnCloseClick and further Close calls are ignored until
		// ShowQuick clears it.
		isClosing = true;
		OnClose2 = onClose;

		iTween.ScaleTo(frame.gameObject, iTween.Hash("scale", frame.transform.localScale * 0.5f,
		                                             "time", closeTime,
		                                             "easetype", iTween.EaseType.easeInBack,
		                                             "oncomplete", "OnCloseAnimation",
		                                             "oncompletetarget", gameObject));
	}
	
	private void OnCloseClick()
	{
		if (!isClosing) {
			TasteSound.PlaySE(SoundEffect.TapNo);
			this.Close();
		}
	}

	protected virtual void OnCloseAnimation()
	{
		if (OnClose != null) {
			OnClose();
		}

		if (OnClose2 != null) {
			OnClose2();
		}
		
		// Taps get their pre-show value back only if they are still off. If something turned them
		// on meanwhile, they stay on.
		if (!Taste.TapEnabled) {
			Taste.TapEnabled = storeTapEnabled;
		}
		
		PopupManager.Remove(this);
		gameObject.SetActive(false);
	}
	
	private void DefaultOnClose()
	{
	}
	
	public void FilterOn()
	{
		filter.color = new Color(0, 0, 0, filterAlpha);
	}
	
	public void FilterOff()
	{
		filter.color = new Color(0, 0, 0, 0);
	}

	public static void Show(Popup parent, Popup popup, Action onClose = null)
	{
		// Activated first so the instance Show and its scale tween run on an active object.
		popup.gameObject.SetActive(true);
		popup.Show(parent, onClose);
	}
	
	public void ShowChild(Popup child, Action onClose = null)
	{
		Popup.Show(this, child, onClose);
	}

	public static void Close(Popup popup)
	{
		popup.Close();
	}

	protected void DisableButton(Button button, bool overrideOnClick = true) {
		if (overrideOnClick) {
			// Only the first replacement is stored, so disabling twice keeps the real handler
			// rather than the TapNo stub.
			if (!buttonOriginalOnClick.ContainsKey(button)) {
				buttonOriginalOnClick[button] = button.onClick;
			}
			button.onClick = new Button.ButtonClickedEvent();
			button.onClick.AddListener(()=>{ TasteSound.PlaySE(SoundEffect.TapNo); });
		}
		PressEffect pressEffect = button.gameObject.GetComponent<PressEffect>();
		pressEffect.buttonType = ButtonType.Negative;
	}

	protected void EnableButton(Button button) {
		// The stored entry stays in the dictionary, so a later DisableButton reuses it.
		if (buttonOriginalOnClick.ContainsKey(button)) {
			button.onClick = buttonOriginalOnClick[button];
		}
		PressEffect pressEffect = button.gameObject.GetComponent<PressEffect>();
		pressEffect.buttonType = ButtonType.Positive;
	}

	protected void SetupButton(Button button, bool cond, Sprite on, Sprite off, bool disableButton = true) {
		if (cond) {
			button.image.sprite = on;
			EnableButton(button);
		} else {
			button.image.sprite = off;
			if (disableButton) {
				DisableButton(button);
			}
		}
	}

	public static void SetupText(Text text, bool cond, string enable, string disable) {
		text.text = cond ? enable : disable;
	}
}
