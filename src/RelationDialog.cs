/// <summary>
/// Opens the code-issuing or the code-entry confirmation popup with this dialog as parent, each
/// with a tap sound.
/// </summary>
public class RelationDialog : Popup {
	public ShowRelationConfirmDialog showConfirm;
	public InputRelationConfirmDialog inputConfirm;

	public void OnGetRelationClick()
	{
		TasteSound.PlaySE (SoundEffect.TapOk);
		Show(this, showConfirm);
	}

	public void OnInputRelationClick()
	{
		TasteSound.PlaySE (SoundEffect.TapOk);
		Show(this, inputConfirm);
	}
}
