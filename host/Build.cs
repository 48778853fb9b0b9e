// Helpers that put scene objects together in code, as the engine's scene files would.
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds scene objects in code: plain and UI objects placed under a parent, images, texts, buttons
/// wired to a handler named by string, hidden popups, a centred canvas, particle systems and
/// numbered sprites. The larger helpers are made from the smaller ones: Popup uses Ui, Image and
/// Button, and Button uses Ui and Text. Sprites are made with only a name set.
/// </summary>
public static class Build
{
	public static GameObject Go(string name, GameObject parent = null, float x = 0, float y = 0)
	{
		var go = new GameObject(name);
		// Passing false keeps the local values as they are, so x and y below become offsets inside
		// the parent.
		if (parent != null) go.transform.SetParent(parent.transform, false);
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	public static GameObject Ui(string name, GameObject parent = null, float x = 0, float y = 0)
	{
		// The RectTransform is given at creation so the UI components added later sit on a rect.
		var go = new GameObject(name, typeof(RectTransform));
		if (parent != null) go.transform.SetParent(parent.transform, false);
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	public static T Add<T>(GameObject go) where T : Component => go.AddComponent<T>();

	public static GameObject Inactive(GameObject go) { go.SetActive(false); return go; }

	public static Sprite Sprite(string name) => new Sprite { name = name };

	public static Image Image(string name, GameObject parent, string sprite = null)
	{
		var image = Ui(name, parent).AddComponent<Image>();
		// Without a sprite name the image's sprite is left unset.
		if (sprite != null) image.sprite = Sprite(sprite);
		return image;
	}

	public static Text Text(string name, GameObject parent, string text = "")
	{
		var t = Ui(name, parent).AddComponent<Text>();
		t.text = text;
		return t;
	}

	/// <summary>A button whose onClick calls the handler on the target, as joined in the editor.</summary>
	public static Button Button(string name, GameObject parent, UnityEngine.Object target, string handler, string label = null)
	{
		var go = Ui(name, parent);
		go.AddComponent<Image>().sprite = Sprite("button");
		go.AddComponent<PressEffect>();
		var button = go.AddComponent<Button>();
		// The handler is a method name, stored as a persistent listener; a null target adds no
		// listener, as Popup's Close button does.
		if (target != null) button.onClick.AddPersistentListener(target, handler);
		if (label != null) Text("Text", go, label);
		return button;
	}

	/// <summary>A popup of the given kind, hidden, with its Filter, Frame and (optionally) Close button.</summary>
	public static T Popup<T>(string name, GameObject parent, bool close = true) where T : Popup
	{
		// The object is set inactive before T is added, so the popup starts hidden.
		var go = Inactive(Ui(name, parent));
		var popup = go.AddComponent<T>();
		popup.filter = Image("Filter", go);
		popup.frame = Image("Frame", go, "frame");
		// Close is placed inside the frame, not on the popup's root.
		if (close) popup.closeButton = Button("Close", popup.frame.gameObject, null, null);
		return popup;
	}

	public static GameObject Frame(Popup popup) => popup.frame.gameObject;

	/// <summary>A screen-space canvas: its rect sits at the centre of the screen.</summary>
	public static GameObject Canvas(string name = "Canvas")
	{
		// For a 1920×1080 screen the canvas sits at (960, 540).
		var go = Ui(name, null, Screen.width / 2f, Screen.height / 2f);
		go.AddComponent<Canvas>();
		go.AddComponent<CanvasScaler>();
		return go;
	}

	public static ParticleSystem Particle(string name, GameObject parent)
	{
		var go = Go(name, parent);
		go.AddComponent<ParticleSystemRenderer>();
		return go.AddComponent<ParticleSystem>();
	}

	public static Sprite[] Sprites(string prefix, int count)
	{
		var sprites = new Sprite[count];
		// Numbering starts at 1: prefix "coin" with count 3 gives coin1, coin2, coin3; a count of
		// 0 gives an empty array.
		for (int i = 0; i < count; i++) sprites[i] = Sprite(prefix + (i + 1));
		return sprites;
	}
}
