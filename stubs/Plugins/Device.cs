// Stand-in for the device, recording, sign-in and share plug-ins: they keep their state and print what they do.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Garvevik
{
	/// <summary>Recording service stand-in.</summary>
	public static class LobiManager
	{
		public static bool isRec, hasRec;
		static bool mic;
		public static bool MicEnable { get => mic; set { mic = value; Engine.Print("[rec] mic " + (value ? "on" : "off")); } }
		public static bool IsEnabled() => true;
		public static bool IsRecording() => isRec;
		public static void StartRecording() { isRec = true; Engine.Print("[rec] start"); }
		public static void StopRecording() { isRec = false; hasRec = true; Engine.Print("[rec] stop"); }
		public static void Pause() => Engine.Print("[rec] pause");
		public static void ShowView(string title, string description, int score, string category) => Engine.Print("[rec] share " + title + ": " + description);
		public static void ShowWatchView() => Engine.Print("[rec] watch view");
	}

	/// <summary>Sign-in and achievements service stand-in.</summary>
	public class SocialManager : SingletonMonoBehaviour<SocialManager>
	{
		public bool isLogin;
		public readonly List<string> reported = new List<string>();

		public void Login(Action<bool> callback)
		{
			isLogin = true;
			Engine.Print("[social] signed in");
			if (callback != null) callback(true);
		}

		public void ShowAchievementsWithLogin() => Engine.Print("[social] achievements list: " + string.Join(", ", reported));

		public void ReportProgress(string id, double progress, Action<bool> callback)
		{
			if (!reported.Contains(id)) reported.Add(id);
			Engine.Print("[social] achievement " + id + " " + progress);
			if (callback != null) callback(true);
		}

		public void RestAllAchievements() { reported.Clear(); Engine.Print("[social] achievements reset"); }
	}

	/// <summary>Native device calls stand-in.</summary>
	public static class Native
	{
		public static void ShowDialog(string title, string message) => Engine.Print("[dialog] " + title + ": " + message);
		public static string GetAppVersion() =>
			typeof(Native).Assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>().InformationalVersion;
	}

	/// <summary>Share sheet stand-in.</summary>
	public class SNSShare
	{
		static readonly SNSShare instance = new SNSShare();
		public static SNSShare GetInstance() => instance;
		public void ShareResourcesImgToTwitter(string text, string url, string tags, string imageName) =>
			Engine.Print(string.Format("[share] {0} {1} #{2} [{3}]", text, url, tags.Replace(",", " #"), imageName));
	}
}

/// <summary>The game's Android platform set-up stand-in; nothing to set here.</summary>
public static class TasteAndroid
{
	public static void Initialize() { }
}
