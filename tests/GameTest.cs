using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine and the game keep statics: engine-driven tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on an empty engine with its own saved-prefs file.</summary>
public abstract class GameTest : IDisposable
{
	readonly string prefsFile = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");

	protected GameTest()
	{
		Environment.SetEnvironmentVariable("PLAYER_PREFS_FILE", prefsFile);
		PlayerPrefs.Reload();
		Engine.Reset();
	}

	public void Dispose()
	{
		Engine.Reset();
		File.Delete(prefsFile);
	}
}
