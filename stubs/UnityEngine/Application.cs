// Stand-in for the Unity engine (UnityEngine): Application, Screen, SleepTimeout, QualitySettings, Input and their enums.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		/// <summary>
		/// Always Android here, whereas Unity reports the platform actually running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static NetworkReachability internetReachability = Environment.GetEnvironmentVariable("UNITY_OFFLINE") == "1" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
		public static int targetFrameRate = -1;
		public static string version = "1.0.0";
		public static List<string> openedURLs = new List<string>();

		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL: " + url);
			openedURLs.Add(url);
		}

		public static bool isPlaying { get { return Engine.isPlaying; } }
		public static void Quit() { Engine.Quit(); }

		static string Folder(string name)
		{
			string root = Environment.GetEnvironmentVariable("UNITY_CACHE_PATH") ?? Path.Combine(Path.GetTempPath(), "chunghak-cache");
			return Directory.CreateDirectory(Path.Combine(root, name)).FullName;
		}
		public static string temporaryCachePath { get { return Folder("cache"); } }
		public static string persistentDataPath { get { return Folder("data"); } }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 720 by 1280 here; Unity reports the real screen or window size.
		/// </summary>
		public static int width { get { return 720; } }
		public static int height { get { return 1280; } }
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class QualitySettings
	{
		public static int vSyncCount = 1;
	}

	public enum KeyCode { Escape = 27 }

	public static class Input
	{
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

		// Host-facing: the key reads as pressed during the next frame.
		public static void PressKey(KeyCode key) { down.Add(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		internal static void EndFrame() { down.Clear(); }
	}
}
