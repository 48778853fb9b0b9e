/*
 * Puts a full-screen overlay above all other UI that swallows pointer input while shown, and can
 * fade it to or from a colour. The panel starts hidden and clear, and Enable and Disable show or
 * hide it at once. FadeOut shows the panel and raises its alpha to cover the screen. FadeIn lowers
 * the alpha and then hides the panel. At most one fade coroutine runs, tracked in fade, and
 * starting either fade stops the one in progress.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

class InputJammer : MonoBehaviour
{
	GameObject panel;
	Image image;

	Coroutine fade;

	public static InputJammer Create()
	{
		GameObject obj = new GameObject("Input Jammer");
		// Awake runs inside AddComponent, so the canvas and panel are built before the caller gets
		// the component.
		return obj.AddComponent<InputJammer>();
	}

	void Awake()
	{
		Canvas canvas = gameObject.AddComponent<Canvas>();
		canvas.renderMode = RenderMode.ScreenSpaceOverlay;
		canvas.sortingLayerName = "InputJammer";

		var raycaster = gameObject.AddComponent<GraphicRaycaster>();
		raycaster.blockingObjects = GraphicRaycaster.BlockingObjects.All;

		// The Image stretched over the whole canvas is what the raycaster hits, so it blocks
		// clicks only while its GameObject is active.
		panel = new GameObject("Block");
		panel.transform.SetParent(gameObject.transform);
		image = panel.AddComponent<Image>();
		image.color = new Color(0f, 0f, 0f, 0f);
		var rect = panel.GetComponent<RectTransform>();
		rect.anchorMax = new Vector2(1f, 1f);
		rect.anchorMin = Vector2.zero;
		rect.offsetMax = Vector2.zero;
		rect.offsetMin = Vector2.zero;
		panel.SetActive(false);
	}

	public void Enable()
	{
		Enable(new Color(0f, 0f, 0f, 0f));
	}

	public void Enable(Color color)
	{
		image.color = color;
		panel.SetActive(true);
	}

	public void Disable()
	{
		panel.SetActive(false);
	}

	void StopFade()
	{
		if(fade != null)
		{
			StopCoroutine(fade);
			fade = null;
		}
	}

	/// <summary>
	/// The callback always runs: at the end of the fade, or at once when the panel is already
	/// hidden.
	/// </summary>
	public void FadeIn(float time, System.Action onFadeIn = null)
	{
		StopFade();
		if(panel.activeSelf)
			fade = StartCoroutine(FadeInImpl(time, onFadeIn));
		else if(onFadeIn != null)
			onFadeIn();
	}

	IEnumerator FadeInImpl(float time, System.Action onFadeIn)
	{
		Color c = image.color;
		var prevTime = Time.time;
		var elapsedTime = 0f;
		while(elapsedTime < time)
		{
			var curTime = Time.time;
			elapsedTime += curTime - prevTime;
			// Fades from the alpha the panel had when the fade began. For example, alpha 0.8 with
			// time 1 gives 0.6 after 0.25 s.
			image.color = new Color(c.r, c.g, c.b, c.a * (1f - elapsedTime / time));
			prevTime = curTime;
			yield return null;
		}
		image.color = new Color(c.r, c.g, c.b, 0f);
		// Hiding the panel at the end is what lets input through again.
		panel.SetActive(false);
		fade = null;
		if(onFadeIn != null)
			onFadeIn();
	}

	public void FadeOut(float time, System.Action onFadeOut = null)
	{
		FadeOut(time, Color.black, onFadeOut);
	}

	/// <summary>
	/// When the panel is already fully shown with no fade running, no new fade starts and only the
	/// callback is invoked.
	/// </summary>
	public void FadeOut(float time, Color color, System.Action onFadeOut = null)
	{
		// A fade still running leaves the panel only partly covering, so it fades out anew.
		bool fading = fade != null;
		StopFade();
		if(!panel.activeSelf || fading)
			fade = StartCoroutine(FadeOutImpl(time, color, onFadeOut));
		else if(onFadeOut != null)
			onFadeOut();
	}

	IEnumerator FadeOutImpl(float time, Color color, System.Action onFadeOut)
	{
		image.color = new Color(color.r, color.g, color.b, 0f);
		panel.SetActive(true);
		var prevTime = Time.time;
		var elapsedTime = 0f;
		while(elapsedTime < time)
		{
			var curTime = Time.time;
			elapsedTime += curTime - prevTime;
			// Alpha rises linearly to the target colour's alpha. For example, target 1 with time 2
			// gives 0.5 after 1 s.
			image.color = new Color(color.r, color.g, color.b, color.a * (elapsedTime / time));
			prevTime = curTime;
			yield return null;
		}
		// The panel stays active and keeps blocking input until FadeIn or Disable is called.
		image.color = color;
		fade = null;
		if(onFadeOut != null)
			onFadeOut();
	}
}
