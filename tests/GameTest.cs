using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a fresh world and fresh PlayerPrefs, and fails if a script threw.
public abstract class GameTest : IDisposable
{
	protected readonly string prefs = Path.GetTempFileName();

	protected GameTest()
	{
		Host.Reset(prefs);
	}

	public void Dispose()
	{
		File.Delete(prefs);
		// Checked after the temp prefs file is deleted, so a failing check still leaves no file
		// behind.
		Assert.Empty(Host.Errors);
	}
}
