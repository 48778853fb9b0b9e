/*
 * Labels and shows or hides the piece masks of one gallery image from saved data.
 */
using UnityEngine;
using UnityEngine.UI;

public class GalleryImageDialog : Popup {
	public int imageNo;
	public GameObject[] masks;

	protected override void Start ()
	{
		base.Start ();

		var countList = DataController.GetGalleryUnlockStar (imageNo);
		var unlockCount = DataController.GetGalleryImagePieceCount (imageNo);
		// Both bounds apply, so surplus entries in either countList or masks are ignored.
		for (var i = 0; i < countList.Count && i < masks.Length; ++i) {
			masks[i].transform.FindChild("Condition/count").GetComponent<Text>().text = countList[i].ToString();

			// Masks below unlockCount are hidden: with 4 pieces, masks 0 to 3 hide and mask 4
			// onward stays visible.
			masks[i].SetActive(i >= unlockCount);
		}
	}
}
