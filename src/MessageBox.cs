/*
 * Builds a popup that shows a message with optional OK and Cancel buttons and an optional image.
 * Each Show variant configures the buttons and callbacks, sets the text, resizes the frame to fit,
 * and then opens through the base popup. A button press calls OnButtonDown, and a true result
 * closes the box. Once the close animation ends, OnClose gets the stored result and the box's
 * GameObject is destroyed, so each instance is used once.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageBox : Popup {

	public Text message;
	public GameObject buttons;
	public Button okButton, cancelButton;
	private GameObject image;
	public float textMinHeight;
	public float spaceTextButton;
	public float topSpace;
	public float bottomSpace;
	public float twoButtonPosition;

	/// <summary>
	/// Return false to keep the box open after a press, for example to validate first.
	/// </summary>
	public delegate bool ButtonDownCallback( ResultType result );
	private ButtonDownCallback OnButtonDown;
	public delegate void CloseCallback( ResultType result );
	private CloseCallback OnClose;

	/// <summary>
	/// Set by Close and read in OnCloseAnimation, so it carries the result across the close
	/// animation.
	/// </summary>
	private ResultType dialogResult;

	public enum ResultType {
        OK = 0,
		Cancel,
	}

	//キャンセルボタンと同じ動作にする
	public override void Escape() {
		// With no Cancel button shown, DoButtonDown ignores this and Escape does nothing.
		DoButtonDown( ResultType.Cancel );
	}

	public void ShowWithoutButton( string message ) {
		// No button is shown, so neither a press nor Escape can close this box; other code has to
		// call Close.
		Show_( message, null, null, null, null );
	}

	public void ShowWithOk( string message, string ok, ButtonDownCallback onButtonDown = null, CloseCallback onClose = null ) {
		Show_( message, ok, null, onButtonDown, onClose );
	}

	public void ShowWithCancel( string message, string cancel, ButtonDownCallback onButtonDown = null, CloseCallback onClose = null ) {
		Show_( message, null, cancel, onButtonDown, onClose );
	}

	public void Show( string message, string ok, string cancel, ButtonDownCallback onButtonDown = null, CloseCallback onClose = null ) {
		Show_( message, ok, cancel, onButtonDown, onClose );
	}

	public void ShowQuickWithoutButton( string message ) {
		ShowQuick_( message, null, null, null, null );
	}
	
	public void ShowQuickWithOk( string message, string ok, ButtonDownCallback onButtonDown = null, CloseCallback onClose = null ) {
		ShowQuick_( message, ok, null, onButtonDown, onClose );
	}
	
	public void ShowQuickWithCancel( string message, string cancel, ButtonDownCallback onButtonDown = null, CloseCallback onClose = null ) {
		ShowQuick_( message, null, cancel, onButtonDown, onClose );
	}
	
	public void ShowQuick( string message, string ok, string cancel, ButtonDownCallback onButtonDown = null, CloseCallback onClose = null ) {
		ShowQuick_( message, ok, cancel, onButtonDown, onClose );
	}

	private void Show_( string message, string ok, string cancel, ButtonDownCallback onButtonDown, CloseCallback onClose ) {
		// Buttons and text must be set before StretchSize, which reads button visibility and the
		// text's preferred height.
		SetButton( ok, cancel, onButtonDown, onClose );
		SetMessage( message );
		StretchSize();

		Show(null);
	}
	
	private void ShowQuick_( string message, string ok, string cancel, ButtonDownCallback onButtonDown, CloseCallback onClose ) {
		SetButton( ok, cancel, onButtonDown, onClose );
		SetMessage( message );
		StretchSize();
		
		ShowQuick(null);
	}

	public void SetButton( string ok, string cancel, ButtonDownCallback onButtonDown = null, CloseCallback onClose = null ) {
		var okRect = okButton.transform as RectTransform;
		var cancelRect = cancelButton.transform as RectTransform;
		// A null or empty label hides that button.
		okButton.gameObject.SetActive( !string.IsNullOrEmpty( ok ) );
		cancelButton.gameObject.SetActive( !string.IsNullOrEmpty( cancel ) );
		SetButtonText( okButton, ok ?? string.Empty );
		SetButtonText( cancelButton, cancel ?? string.Empty );
		// Two buttons sit symmetrically at plus and minus twoButtonPosition, and a single button
		// is centred.
		if( !string.IsNullOrEmpty( ok ) && !string.IsNullOrEmpty( cancel ) ) {
			okRect.anchoredPosition = new Vector2( twoButtonPosition, okRect.anchoredPosition.y );
			cancelRect.anchoredPosition = new Vector2( -twoButtonPosition, cancelRect.anchoredPosition.y );
		} else {
			okRect.anchoredPosition = new Vector2( 0, okRect.anchoredPosition.y );
			cancelRect.anchoredPosition = new Vector2( 0, cancelRect.anchoredPosition.y );
		}

		// Missing callbacks become defaults that always close and do nothing on close, so
		// DoButtonDown and OnCloseAnimation can call them without null checks.
		OnButtonDown = onButtonDown == null ? (ButtonDownCallback) DefaultOnButtonDown : onButtonDown;
		OnClose = onClose == null ? (CloseCallback) DefaultOnClose : onClose;
	}

	public void SetMessage( string message ) {
		this.message.text = message;
	}

	bool DefaultOnButtonDown( ResultType result ) {
		return true;
	}

	public void SetImage( GameObject image ) {
		this.image = image;
		// Anchoring to the frame's bottom centre makes the image's anchored y a distance from the
		// frame's bottom, which StretchSize sets.
		image.transform.SetParent( frame.transform, false );
		var imageRect = image.transform as RectTransform;
		imageRect.anchorMin = new Vector2( 0.5f, 0 );
		imageRect.anchorMax = new Vector2( 0.5f, 0 );
		imageRect.pivot = new Vector2( 0.5f, 0 );
	}

	public void ShowImage() {
		if( image != null ) {
			image.SetActive( true );
		}
	}

	public void HideImage() {
		if( image != null ) {
			image.SetActive( false );
		}
	}

	void DefaultOnClose( ResultType result ) {}

	public virtual void Close( ResultType result, System.Action onClose = null ) {
		// Stored here because OnClose only runs after the base close animation finishes.
		dialogResult = result;

		base.Close( onClose );
	}

	public override void Close( System.Action onClose = null ) {
		// A plain Close counts as OK.
		Close( ResultType.OK, onClose );
	}

	protected override void OnCloseAnimation() {
		base.OnCloseAnimation();

		OnClose( dialogResult );

		// The popup destroys itself, so the caller must create a new MessageBox for each message.
		Destroy( gameObject );
	}

	void DoButtonDown( ResultType result ) {
		// A press only counts when that button is visible, which also makes Escape a no-op without
		// a Cancel button.
		if( result == ResultType.OK && okButton.gameObject.activeSelf ) {
			TasteSound.PlaySE( SoundEffect.TapOk );
			if( OnButtonDown( result ) ) {
				Close();
			}
		} else if( result == ResultType.Cancel && cancelButton.gameObject.activeSelf ) {
			TasteSound.PlaySE( SoundEffect.TapNo );
			if( OnButtonDown( result ) ) {
				Close( result );
			}
		}
	}

	public void OnOkButtonDown() {
		DoButtonDown( ResultType.OK );
	}

	public void OnCancelButtonDown() {
		DoButtonDown( ResultType.Cancel );
	}

	private void SetButtonText( Button btn, string text ) {
		btn.transform.FindChild( "Text" ).GetComponent<Text>().text = text;
	}

	/// <summary>
	/// Stacks the frame's height from its parts. For example, topSpace 20, text preferring 40 with
	/// textMinHeight 60, spaceTextButton 10, buttons 50 high, no image and bottomSpace -15 give 20
	/// + 60 + 10 + 50 + 15 = 155.
	/// </summary>
	public void StretchSize() {
		float height = 0f;
		var messageRect = message.GetComponent<RectTransform>();
		messageRect.anchoredPosition = new Vector2(
			messageRect.anchoredPosition.x, -topSpace
		);
		height += topSpace;
		height += Mathf.Max( message.preferredHeight, textMinHeight );

		var buttonsRect = buttons.GetComponent<RectTransform>();
		buttonsRect.anchoredPosition = new Vector2(
			buttonsRect.anchoredPosition.x, bottomSpace
		);
		float buttonAreaHeight = 0f;
		if( okButton.gameObject.activeSelf || cancelButton.gameObject.activeSelf ) {
			height += spaceTextButton;
			height += buttonsRect.sizeDelta.y;
			buttonAreaHeight += buttonsRect.sizeDelta.y + spaceTextButton;
		}

		if( image != null && image.activeSelf ) {
			var imageRect = image.transform as RectTransform;
			height += spaceTextButton;
			height += imageRect.sizeDelta.y;
			// The image sits just above the button area. With the numbers above it is placed at 60
			// + 15 = 75.
			imageRect.anchoredPosition = Vector2.up * ( buttonAreaHeight + Mathf.Abs( bottomSpace ) );
		}

		// The absolute value is used so that a negative bottomSpace still adds height.
		height += Mathf.Abs( bottomSpace );

		var frameRect = frame.GetComponent<RectTransform>();
		frameRect.sizeDelta = new Vector2(
			frameRect.sizeDelta.x, height
		);
	}
}
