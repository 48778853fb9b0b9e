/*
 * Drives one opening text. Updatehandler applies the tweened alpha, and TextFadeOut sends AddLock
 * to the controller and arms a tap that fades the text out over 1.5 s. TextFadeIn then waits 1 s
 * through a zero-time MoveTo whose oncomplete sends MoveHead to the controller.
 */
using UnityEngine;
using UnityEngine.UI;

public class textcontroller : MonoBehaviour {
	public GameObject controller;
	Text text;
	bool locked = true;

	void Start () {
		locked = true;
		text = GetComponent<Text> ();
		text.color = new Color (text.color.r, text.color.g, text.color.b, 0f);
	}
	
	public void Updatehandler (float value){
		text.color = new Color (text.color.r, text.color.g, text.color.b, value);
	}


	public void TextFadeOut (){
		controller.SendMessage ("AddLock");
		locked = false;
	}

	public void TextFadeIn (){
		iTween.MoveTo (controller, iTween.Hash ("position", new Vector3(0, 0, 0), "islocal", true, "time", 0f, "delay", 1.0f, "oncomplete", "MoveHead"));
	}

	void Update (){
		if(locked == false){
			if(Input.GetMouseButtonDown(0) || Input.touchCount > 0){
				iTween.ValueTo (gameObject, iTween.Hash ("from", 1.0f, "to", 0f, "time", 1.5f, "onupdate", "Updatehandler", "oncomplete", "TextFadeIn"));
				locked = true;
			}
		}
	}
}
