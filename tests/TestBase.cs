using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the player afresh with an empty save in its own folder.</summary>
public abstract class TestBase : IDisposable
{
	protected readonly string prefsDir = Path.Combine(Path.GetTempPath(), "garvevik-test-" + Guid.NewGuid().ToString("N"));
	protected readonly System.Collections.Generic.List<string> output = new System.Collections.Generic.List<string>();

	protected TestBase()
	{
		Environment.SetEnvironmentVariable("UNITY_PREFS_DIR", prefsDir);
		Engine.Reset();
		PlayerPrefs.Reload();
		Engine.Output = output.Add;
	}

	public void Dispose()
	{
		Engine.Reset();
		if (Directory.Exists(prefsDir)) Directory.Delete(prefsDir, true);
	}
}
