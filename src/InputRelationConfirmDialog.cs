/*
 * Confirmation popup whose button plays the OK sound and opens the relation input dialog as its
 * child.
 */
using UnityEngine;
using UnityEngine.UI;
using Garvevik;

public class InputRelationConfirmDialog : Popup {

	/// <summary> 引き継ぎデータ入力 </summary>
	public InputRelationDialog inputRelation;

	#region onClick
	public void OnInputConfirmClick()
	{
		TasteSound.PlaySE( SoundEffect.TapOk);
		ShowChild( inputRelation);
	}
	#endregion
}
