using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test plays a new scene of the same run with an empty save in its own folder.</summary>
public abstract class TestBase : IDisposable
{
	protected readonly string prefsDir = Path.Combine(Path.GetTempPath(), "garvevik-test-" + Guid.NewGuid().ToString("N"));
	protected readonly System.Collections.Generic.List<string> output = new System.Collections.Generic.List<string>();

	protected TestBase()
	{
		Environment.SetEnvironmentVariable("UNITY_PREFS_DIR", prefsDir);
		Scenes.Register();
		Engine.Output = output.Add;
		Engine.Reset();
		Engine.Run(1f);
		PlayerPrefs.Reload();
		Taste.TapEnabled = true;
		output.Clear();
	}

	/// <summary>Starts a scene as the host does.</summary>
	protected void Start(string scene)
	{
		Engine.LoadScene(scene);
		Engine.Step();
	}

	/// <summary>Types host commands.</summary>
	protected void Play(params string[] commands)
	{
		foreach (var c in commands) Commands.Execute(c);
	}

	protected string Out => string.Join("\n", output);
	protected static GameObject Find(string path) => Commands.Find(path);
	protected static T Find<T>(string path) => Commands.Find(path).GetComponent<T>();

	public void Dispose()
	{
		Engine.Run(1f);
		PopupManager.RemoveAll();
		Engine.Reset();
		Engine.Output = Console.WriteLine;
		if (Directory.Exists(prefsDir)) Directory.Delete(prefsDir, true);
	}
}
