/*
 * Fills the code and password labels before the popup is shown, so it opens with both values in
 * place.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowRelationDialog : Popup {
	public Text relationCode;
	public Text password;

	public static void Show(Popup parent, ShowRelationDialog dialog, string code, string password) {
		dialog.relationCode.text = code;
		dialog.password.text = password;
		Popup.Show (parent, dialog);
	}
}
