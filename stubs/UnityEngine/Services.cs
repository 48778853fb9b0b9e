// Stand-in for the engine's services: Time, Screen, Input, Application, Debug, Resources, PlayerPrefs,
// SystemInfo and the plain assets (TextAsset, Sprite, Texture2D, AudioClip, Material) that art and sound load as.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		internal static bool inFixed;
		static float now;
		public static int frameCount { get; private set; }
		public static float time => now;
		/// <summary>
		/// Outside fixed steps deltaTime is always 1/60 s in this stub, whereas Unity reports the
		/// measured frame time.
		/// </summary>
		public static float deltaTime => inFixed ? fixedDeltaTime : 1f / 60f;
		public static float fixedDeltaTime => 0.02f;
		internal static void Advance() { frameCount++; now = frameCount / 60f; }
	}

	public static class Screen
	{
		public static int width => 1080;
		public static int height => 1920;
	}

	public enum KeyCode { None, Escape }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
	}

	public static class Input
	{
		static bool mouseDown, escapeDown;
		public static Vector3 mousePosition;
		public static Touch[] touches = new Touch[0];
		public static int touchCount => touches.Length;
		/// <summary>
		/// Only button 0 can go down in this stub; Unity also reports the other mouse buttons.
		/// </summary>
		public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
		public static bool GetKeyDown(KeyCode key) => key == KeyCode.Escape && escapeDown;
		/// <summary>Host: mouse button 0 goes down for the next frame.</summary>
		public static void Tap() => mouseDown = true;
		/// <summary>Host: the Escape (back) key goes down for the next frame.</summary>
		public static void PressEscape() => escapeDown = true;
		internal static void EndFrame() { mouseDown = false; escapeDown = false; }
	}

	public static class Application
	{
		public static int loadedLevel => Engine.LoadedIndex;
		public static string loadedLevelName => Engine.LoadedScene;
		public static void LoadLevel(string name) => Engine.RequestLevel(name);
		public static void LoadLevel(int index) => Engine.RequestLevel(Engine.SceneName(index));
		public static void OpenURL(string url) => Engine.Print("[url] " + url);
		public static void Quit() { Engine.Print("[quit]"); Engine.QuitRequested = true; }
	}

	public static class Debug
	{
		public static void Log(object message) => Engine.Print("[log] " + message);
		public static void LogWarning(object message) => Engine.Print("[warning] " + message);
		public static void LogError(object message) => Engine.Print("[error] " + message);
	}

	public static class SystemInfo
	{
		public static string operatingSystem => Environment.OSVersion.ToString();
		public static string deviceModel => Environment.MachineName;
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public class Texture2D : Object { }
	public class Material : Object { }
	public class Sprite : Object { }
	public class AudioClip : Object
	{
		/// <summary>
		/// Every clip is 1 s long here; Unity gives the clip's real length.
		/// </summary>
		public float length = 1f;
	}

	public static class Resources
	{
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path) => Load(path, null);
		/// <summary>
		/// A path with no asset still gives a new, empty asset of the asked type here, except for
		/// GameObject and TextAsset, while Unity's Resources.Load returns null.
		/// </summary>
		public static Object Load(string path, Type type)
		{
			var prefab = Engine.Prefab(path);
			if (prefab != null && (type == null || type == typeof(GameObject))) return prefab;
			var file = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			if (type == typeof(TextAsset) || (type == null && File.Exists(file)))
				return File.Exists(file) ? new TextAsset { name = path, text = File.ReadAllText(file) } : null;
			if (type == null) type = path.StartsWith("Sounds/") ? typeof(AudioClip) : typeof(Texture2D);
			if (type == typeof(GameObject)) return null;
			var asset = (Object)Activator.CreateInstance(type);
			asset.name = path.Substring(path.LastIndexOf('/') + 1);
			return asset;
		}
	}

	/// <summary>Kept in a JSON file in the folder named by UNITY_PREFS_DIR (default ~/.garvevik).</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string loadedFrom;

		static string File_ => System.IO.Path.Combine(Environment.GetEnvironmentVariable("UNITY_PREFS_DIR") ??
			System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".garvevik"), "playerprefs.json");

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null || loadedFrom != File_) {
					loadedFrom = File_;
					values = File.Exists(loadedFrom)
						? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(loadedFrom))
						: new Dictionary<string, string>();
				}
				return values;
			}
		}

		/// <summary>Forgets what is held in memory, so the next read comes from the file again.</summary>
		public static void Reload() => values = null;
		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static void DeleteKey(string key) => Values.Remove(key);
		public static void DeleteAll() => Values.Clear();
		public static int GetInt(string key, int def = 0) => Values.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : def;
		public static void SetInt(string key, int value) => Values[key] = value.ToString();
		public static string GetString(string key, string def = "") => Values.TryGetValue(key, out var v) ? v : def;
		public static void SetString(string key, string value) => Values[key] = value;
		public static void Save()
		{
			Directory.CreateDirectory(System.IO.Path.GetDirectoryName(File_));
			File.WriteAllText(File_, JsonSerializer.Serialize(Values));
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class PropertyAttribute : Attribute { }
}
