using UnityEngine;
using UnityEngine.UI;

public class CopyrightDialog : Popup
{
	public Text information;

	protected override void Start()
	{
		base.Start();

		// Resources.Load returns null when the asset is absent.
		TextAsset text = Resources.Load("Settings/copyright") as TextAsset;
		information.text = text.text;
		information.rectTransform.localPosition = Vector2.zero;
	}

	public override void ShowQuick(Popup parent, System.Action onClose=null){
		base.ShowQuick(parent, onClose);
		information.rectTransform.localPosition = Vector2.zero;
	}

	public override void Close(System.Action onClose = null)
	{
		information.rectTransform.localPosition = Vector2.zero;
		base.Close(onClose);
	}

	public void SetInformation(string text)
	{
		information.text = text;
	}
}
