// Stand-in for the iTween tweening plug-in: tweens run frame by frame in game time on the tweened object
// and send their callbacks by SendMessage. Easing is a plain curve.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear, easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
		easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo,
		easeInBack, easeOutBack, easeInOutBack, easeInBounce, easeOutBounce, easeInOutBounce
	}

	public enum LoopType { none, loop, pingPong }

	string group;
	Hashtable args;
	float time, delay, elapsed;
	bool begun, stopped, paused, reverse;
	/// <summary>
	/// Tweens with no easetype run linear in this stub, whereas iTween itself defaults to
	/// easeOutExpo.
	/// </summary>
	string ease = "linear";
	LoopType loopType;
	Action<float> apply;
	Action begin;

	public static Hashtable Hash(params object[] args)
	{
		var table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i].ToString().ToLowerInvariant()] = args[i + 1];
		return table;
	}

	static float F(Hashtable h, string key, float def) => h.Contains(key) && h[key] != null ? Convert.ToSingle(h[key]) : def;
	static bool Local(Hashtable h) => h.Contains("islocal") && (bool)h["islocal"];

	static iTween Launch(GameObject target, Hashtable args, string group)
	{
		foreach (var old in target.GetComponents<iTween>().Where(t => t.group == group)) old.Kill();
		var tween = target.AddComponent<iTween>();
		tween.group = group;
		tween.args = args;
		tween.time = F(args, "time", 1f);
		tween.delay = F(args, "delay", 0f);
		if (args["easetype"] != null) tween.ease = args["easetype"].ToString();
		// Only a LoopType value is read, so a looptype given as a string is ignored here; iTween
		// also accepts the name.
		if (args["looptype"] is LoopType lt) tween.loopType = lt;
		return tween;
	}

	void Kill()
	{
		stopped = true;
		Destroy(this);
	}

	// ---- Move
	static Vector3 GetPos(Transform t, bool local) => local ? t.localPosition : t.position;
	static void SetPos(Transform t, bool local, Vector3 p) { if (local) t.localPosition = p; else t.position = p; }

	static Vector3 Override(Hashtable h, Vector3 v, string whole)
	{
		if (h[whole] is Vector3 w) v = w;
		return new Vector3(F(h, "x", v.x), F(h, "y", v.y), F(h, "z", v.z));
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		var tween = Launch(target, args, "move");
		bool local = Local(args);
		tween.begin = () => {
			var start = GetPos(target.transform, local);
			var points = new List<Vector3>();
			if (args["path"] is Vector3[] path) {
				if (!(args.Contains("movetopath") && !(bool)args["movetopath"])) points.Add(start);
				points.AddRange(path);
			} else {
				points.Add(start);
				points.Add(Override(args, start, "position"));
			}
			float length = 0;
			for (int i = 1; i < points.Count; i++) length += Vector3.Distance(points[i - 1], points[i]);
			if (args.Contains("speed")) tween.time = length / F(args, "speed", 1f);
			tween.apply = r => SetPos(target.transform, local, Along(points, length, r));
		};
	}

	static Vector3 Along(List<Vector3> points, float length, float r)
	{
		if (points.Count == 1 || length <= 0) return points[points.Count - 1];
		float d = r * length;
		for (int i = 1; i < points.Count; i++) {
			float seg = Vector3.Distance(points[i - 1], points[i]);
			if (d <= seg || i == points.Count - 1) return Vector3.Lerp(points[i - 1], points[i], seg <= 0 ? 1 : d / seg);
			d -= seg;
		}
		return points[points.Count - 1];
	}

	public static void MoveFrom(GameObject target, Hashtable args)
	{
		bool local = Local(args);
		var to = GetPos(target.transform, local);
		var from = Override(args, to, "position");
		SetPos(target.transform, local, from);
		var tween = Launch(target, args, "move");
		tween.apply = r => SetPos(target.transform, local, Vector3.Lerp(from, to, r));
	}

	public static void MoveBy(GameObject target, Hashtable args)
	{
		var tween = Launch(target, args, "move");
		tween.begin = () => {
			var from = target.transform.position;
			var to = from + Override(args, Vector3.zero, "amount");
			tween.apply = r => target.transform.position = Vector3.Lerp(from, to, r);
		};
	}

	// ---- Scale
	public static void ScaleTo(GameObject target, Hashtable args)
	{
		var tween = Launch(target, args, "scale");
		tween.begin = () => {
			var from = target.transform.localScale;
			var to = Override(args, from, "scale");
			tween.apply = r => target.transform.localScale = Vector3.Lerp(from, to, r);
		};
	}

	public static void ScaleFrom(GameObject target, Hashtable args)
	{
		var to = target.transform.localScale;
		var from = Override(args, to, "scale");
		target.transform.localScale = from;
		var tween = Launch(target, args, "scale");
		tween.apply = r => target.transform.localScale = Vector3.Lerp(from, to, r);
	}

	// ---- Rotate (RotateBy counts in turns)
	public static void RotateTo(GameObject target, Hashtable args)
	{
		var tween = Launch(target, args, "rotate");
		bool local = Local(args);
		tween.begin = () => {
			var from = local ? target.transform.localEulerAngles : target.transform.eulerAngles;
			var to = Override(args, from, "rotation");
			tween.apply = r => {
				var e = Vector3.Lerp(from, to, r);
				if (local) target.transform.localEulerAngles = e; else target.transform.eulerAngles = e;
			};
		};
	}

	public static void RotateBy(GameObject target, Hashtable args)
	{
		var tween = Launch(target, args, "rotate");
		tween.begin = () => {
			var from = target.transform.localRotation;
			var by = Override(args, Vector3.zero, "amount") * 360f;
			tween.apply = r => target.transform.localRotation = from * Quaternion.Euler(by * r);
		};
	}

	// ---- Fade (SpriteRenderer, Image and Text of the object and its children)
	static float GetAlpha(GameObject go)
	{
		var sr = go.GetComponent<SpriteRenderer>();
		if (sr != null) return sr.color.a;
		var g = go.GetComponent<Graphic>();
		return g != null ? g.color.a : 1f;
	}

	/// <summary>
	/// Sets the colour alpha on every SpriteRenderer and UI Graphic below, including inactive ones;
	/// iTween's fade works on the renderer's material colour instead.
	/// </summary>
	static void SetAlpha(GameObject go, float a)
	{
		foreach (var sr in go.GetComponentsInChildren<SpriteRenderer>(true)) sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, a);
		foreach (var g in go.GetComponentsInChildren<Graphic>(true)) g.color = new Color(g.color.r, g.color.g, g.color.b, a);
	}

	public static void FadeTo(GameObject target, float alpha, float time) => FadeTo(target, Hash("alpha", alpha, "time", time));

	public static void FadeTo(GameObject target, Hashtable args)
	{
		var tween = Launch(target, args, "fade");
		tween.begin = () => {
			float from = GetAlpha(target), to = F(args, "alpha", from);
			tween.apply = r => SetAlpha(target, from + (to - from) * r);
		};
	}

	// ---- Value
	public static void ValueTo(GameObject target, Hashtable args)
	{
		var tween = Launch(target, args, "value");
		float from = F(args, "from", 0f), to = F(args, "to", 1f);
		tween.apply = r => {
			if (args["onupdate"] == null) return;
			var receiver = args["onupdatetarget"] as GameObject ?? target;
			receiver.SendMessage(args["onupdate"].ToString(), from + (to - from) * r, SendMessageOptions.DontRequireReceiver);
		};
	}

	// ---- Camera fade: a full-screen image over the scene
	static GameObject cameraFade;

	public static GameObject CameraFadeAdd()
	{
		if (cameraFade == null) {
			cameraFade = new GameObject("iTween Camera Fade");
			cameraFade.AddComponent<Image>().color = new Color(0, 0, 0, 0);
		}
		return cameraFade;
	}

	public static void CameraFadeFrom(Hashtable args)
	{
		var fade = CameraFadeAdd();
		SetAlpha(fade, F(args, "amount", 1f));
		args["alpha"] = 0f;
		FadeTo(fade, args);
	}

	// ---- Control
	public static void Stop(GameObject target)
	{
		foreach (var t in target.GetComponents<iTween>()) t.Kill();
	}

	public static void Pause(GameObject target)
	{
		foreach (var t in target.GetComponents<iTween>()) t.paused = true;
	}

	public static void Resume(GameObject target)
	{
		foreach (var t in target.GetComponents<iTween>()) t.paused = false;
	}

	/// <summary>
	/// Every ease type falls into one of three quadratic curves (easeInOut*, easeIn*, and all
	/// others as ease-out). Cubic, sine, expo, back and bounce therefore have no shape of their
	/// own, unlike in iTween.
	/// </summary>
	float Ease(float t)
	{
		if (ease == "linear" || ease == EaseType.linear.ToString()) return t;
		if (ease.StartsWith("easeInOut")) return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
		if (ease.StartsWith("easeIn")) return t * t;
		return 1 - (1 - t) * (1 - t);
	}

	void Update()
	{
		if (stopped || paused) return;
		// Always uses scaled game time; the ignoretimescale argument that iTween reads has no
		// effect here.
		elapsed += Time.deltaTime;
		if (elapsed < delay) return;
		if (!begun) {
			begun = true;
			if (begin != null) begin();
		}
		float r = time <= 0f ? 1f : Mathf.Clamp01((elapsed - delay) / time);
		// Only ValueTo reports progress; iTween's onstart callback, and onupdate on other tweens,
		// are never sent here.
		if (apply != null) apply(Ease(reverse ? 1f - r : r));
		if (r < 1f) return;
		if (loopType == LoopType.pingPong || loopType == LoopType.loop) {
			if (loopType == LoopType.pingPong) reverse = !reverse;
			elapsed = delay;
			return;
		}
		Kill();
		if (args["oncomplete"] != null) {
			var receiver = args["oncompletetarget"] as GameObject ?? gameObject;
			if (args.Contains("oncompleteparams"))
				receiver.SendMessage(args["oncomplete"].ToString(), args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
			else
				receiver.SendMessage(args["oncomplete"].ToString(), SendMessageOptions.DontRequireReceiver);
		}
	}
}
