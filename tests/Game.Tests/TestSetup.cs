using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Every test run keeps its save files in its own folder; FirstRun starts the game as a new player would.
static class TestSetup
{
	/// <summary>
	/// The process id keeps test runs that happen at the same time from sharing save files.
	/// </summary>
	static readonly string dir = Path.Combine(Path.GetTempPath(), "chunghak-tests-" + Environment.ProcessId);

	/// <summary>
	/// Runs once, before any test in the assembly.
	/// </summary>
	[ModuleInitializer]
	internal static void Init()
	{
		GameServer.Start();
		Directory.CreateDirectory(dir);
		Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", Path.Combine(dir, "playerprefs.json"));
		Environment.SetEnvironmentVariable("CLOUDSAVE_FILE", Path.Combine(dir, "cloudsave.json"));
		Environment.SetEnvironmentVariable("UNITY_CACHE_PATH", Path.Combine(dir, "cache"));
		Debug.echo = false;
	}

	public static void FirstRun()
	{
		// Clearing the prefs resets the login flag, so the start shows the permission screen.
		PlayerPrefs.DeleteAll();
		// File.Delete does not throw when the file is absent, and the folder exists from Init.
		File.Delete(Path.Combine(dir, "cloudsave.json"));
		GameHost.Start();
	}

	// A new player at the login popup, and on the title as a guest.
	public static void ToLogin()
	{
		FirstRun();
		GameHost.Click("permissionManager.ScreenTouch");
		GameHost.Wait(2f);
	}

	public static void ToTitle()
	{
		ToLogin();
		GameHost.Click("LoginPopup.guestLoginBtnClick");
		GameHost.Click("ChoicePopup.cancelBtn");
	}
}
