// The host program: plays the engine's part. It starts the Title scene (or the scene named as the first
// argument), runs the frames and turns typed commands into taps, keys, clicks and collisions.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	/// <summary>
	/// Scenes are registered before the first load; with no argument the Title scene loads. One
	/// Step runs before the first read, so the first command meets a scene that has already had a
	/// frame.
	/// </summary>
	public static int Main(string[] args)
	{
		Scenes.Register();
		Engine.LoadScene(args.Length > 0 ? args[0] : "Title");
		Engine.Step();
		string line;
		// The loop ends at end of input, on a quit request from the game, or when Execute returns
		// false; the exit code is 0 in each case.
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null) {
			// Echoing only redirected input puts each scripted command in the output next to what
			// it caused.
			if (Console.IsInputRedirected) Console.WriteLine("> " + line);
			try {
				if (!Commands.Execute(line)) break;
			} catch (Exception e) {
				// A throwing command doesn't stop the host: only the innermost exception's message
				// is printed, plus the full exception when HOST_TRACE is set to anything.
				Console.WriteLine("[error] " + e.GetBaseException().Message + (Environment.GetEnvironmentVariable("HOST_TRACE") != null ? "\n" + e : ""));
			}
		}
		return 0;
	}
}

public static class Commands
{
	/// <summary>Runs one typed command; false when the host should end.</summary>
	public static bool Execute(string line)
	{
		// At most three parts: the command, one argument, and the rest of the line with its spaces
		// kept, so "type Canvas/Name hello world" gives the rest "hello world".
		var parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length == 0) return true;
		string arg = parts.Length > 1 ? parts[1] : null, rest = parts.Length > 2 ? parts[2] : null;
		switch (parts[0]) {
		case "tap": Input.Tap(); Engine.Step(); break;
		case "key": if (arg == "escape") { Input.PressEscape(); Engine.Step(); } else Print("unknown key " + arg); break;
		case "click": {
			var button = Find(arg)?.GetComponent<Button>();
			if (button == null) Print("no button at " + arg);
			else { button.onClick.Invoke(); Engine.Step(); }
			break;
		}
		case "type": {
			// Setting the text steps no frame; with no text given, the field is emptied.
			var field = Find(arg)?.GetComponent<InputField>();
			if (field == null) Print("no input field at " + arg);
			else field.text = rest ?? "";
			break;
		}
		case "send": {
			var target = Find(arg);
			if (target == null) Print("nothing at " + arg);
			else if (rest != null) {
				// The payload is typed by trying int, then float in the invariant culture, then
				// string: "Damage 2" sends 2, "Damage 2.5" sends 2.5f, "Damage x" sends "x". With
				// no message name, nothing is sent and no frame runs.
				var m = rest.Split(new[] { ' ' }, 2);
				if (m.Length == 1) target.SendMessage(m[0]);
				else if (int.TryParse(m[1], out var i)) target.SendMessage(m[0], i);
				else if (float.TryParse(m[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var f)) target.SendMessage(m[0], f);
				else target.SendMessage(m[0], m[1]);
				Engine.Step();
			}
			break;
		}
		case "hit": Contact(arg, false); break;
		case "enter": Contact(arg, true); break;
		// "focus off" sends focus false and pause true; any other argument, or none, sends focus
		// true and pause false.
		case "focus": Engine.Broadcast("OnApplicationFocus", arg != "off"); Engine.Broadcast("OnApplicationPause", arg == "off"); Engine.Step(); break;
		// The amount defaults to 1 and is parsed in the invariant culture; an unparsable one
		// throws, and Main prints the error.
		case "wait": Engine.Run(float.Parse(arg ?? "1", System.Globalization.CultureInfo.InvariantCulture)); break;
		case "show": Show(arg); break;
		case "quit": return false;
		default: Print("unknown command " + parts[0]); break;
		}
		// A command that made the game request quit ends the host as well.
		return !Engine.QuitRequested;
	}

	static void Print(string s) => Engine.Print(s);

	/// <summary>The active object at a path of names from a root object, e.g. Canvas/OptionDialog/Frame/BGM.</summary>
	public static GameObject Find(string path)
	{
		if (string.IsNullOrEmpty(path)) return null;
		var names = path.Split('/');
		// Several root objects may share the first name; each is tried, and the first whose
		// descendant exists and is active wins. For Canvas/OptionDialog/Frame/BGM, the root is
		// Canvas and the rest is looked up as one child path.
		foreach (var root in Engine.Objects.Where(g => g.transform.parent == null && g.activeInHierarchy && g.name == names[0])) {
			var t = names.Length == 1 ? root.transform : root.transform.FindChild(string.Join("/", names.Skip(1)));
			if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
		}
		return null;
	}

	/// <summary>The player collides with (or enters) the object: the message goes to both, contact at the object.</summary>
	static void Contact(string path, bool trigger)
	{
		var obj = Find(path);
		var player = PlayerController.Current;
		// Both a target and a current player are needed; the printed message says which one was
		// missing.
		if (obj == null || player == null) { Print(obj == null ? "nothing at " + path : "no player here"); return; }
		if (trigger) {
			Deliver(player.gameObject, "OnTriggerEnter2D", obj.GetComponent<Collider2D>());
			Deliver(obj, "OnTriggerEnter2D", player.GetComponent<Collider2D>());
		} else {
			// One contact point at the target's position is shared by both sides, and each side's
			// Collision2D names the other object.
			var contact = new[] { new ContactPoint2D { point = obj.transform.position } };
			Deliver(player.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = obj, contacts = contact });
			Deliver(obj, "OnCollisionEnter2D", new Collision2D { gameObject = player.gameObject, contacts = contact });
		}
		Engine.Step();
	}

	static void Deliver(GameObject go, string message, object arg)
	{
		// Inactive or disabled behaviours receive nothing.
		foreach (var b in go.GetComponents<MonoBehaviour>()) if (b.isActiveAndEnabled) Engine.Call(b, message, arg);
	}

	static void Show(string path)
	{
		// Without a path, every active root is printed; a path that finds nothing prints nothing.
		var roots = path == null ? Engine.Objects.Where(g => g.transform.parent == null && g.activeInHierarchy) : new[] { Find(path) }.Where(g => g != null);
		foreach (var root in roots) Show(root.transform, 0);
	}

	static void Show(Transform t, int depth)
	{
		var go = t.gameObject;
		var s = new string(' ', depth * 2) + go.name;
		var text = go.GetComponent<Text>();
		if (text != null && text.text != "") s += " \"" + text.text.Replace("\n", "\\n") + "\"";
		var image = go.GetComponent<Image>();
		if (image != null && image.sprite != null) s += " [" + image.sprite.name + "]";
		var sr = go.GetComponent<SpriteRenderer>();
		if (sr != null && sr.sprite != null) s += " [" + sr.sprite.name + "]";
		var graphic = go.GetComponent<Graphic>();
		// Alpha multiplies the Graphic's colour alpha by its canvas renderer's alpha, else takes
		// the sprite renderer's, else 1. Only values under 0.999 are shown, so 0.5 × 1 prints
		// "alpha 0.5".
		float alpha = graphic != null ? graphic.color.a * graphic.canvasRenderer.GetAlpha() : sr != null ? sr.color.a : 1f;
		if (alpha < 0.999f) s += string.Format(" alpha {0:0.##}", alpha);
		var button = go.GetComponent<Button>();
		if (button != null && !button.interactable) s += " (not interactable)";
		if (t.localScale != Vector3.one) s += " scale " + t.localScale;
		// Only non-UI objects with a local offset show a position, and the position printed is the
		// world one.
		if (!(t is RectTransform) && t.localPosition != Vector3.zero) s += " pos " + t.position;
		if (t.localEulerAngles != Vector3.zero) s += " rot " + t.localEulerAngles;
		Print(s);
		// Children inactive on their own are skipped; each level indents two more spaces.
		for (int i = 0; i < t.childCount; i++) if (t.GetChild(i).gameObject.activeSelf) Show(t.GetChild(i), depth + 1);
	}
}
