// Stand-in for the engine's application services (UnityEngine.Application, RuntimePlatform,
// NetworkReachability, Screen, SleepTimeout, SystemInfo). The host sets the paths and scene builders.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}

	public static class Application
	{
		static string s_StreamingAssets = Path.GetFullPath("StreamingAssets");
		static string s_PersistentData = Path.Combine(Path.GetTempPath(), "game-persistent");
		static string s_LoadedLevel = "";
		static RuntimePlatform s_Platform = RuntimePlatform.WindowsEditor;

		public static RuntimePlatform platform { get { return s_Platform; } }
		public static string streamingAssetsPath { get { return s_StreamingAssets; } }
		public static string persistentDataPath { get { Directory.CreateDirectory(s_PersistentData); return s_PersistentData; } }
		public static string loadedLevelName { get { return s_LoadedLevel; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

		// For the host: where the shipped files are and where the game may write.
		public static void SetPaths(string streamingAssets, string persistentData)
		{
			s_StreamingAssets = Path.GetFullPath(streamingAssets);
			s_PersistentData = Path.GetFullPath(persistentData);
			PlayerPrefs.Reload();
		}

		// For the host: the platform the game runs on (the editor unless the host names another).
		public static void SetPlatform(RuntimePlatform p) { s_Platform = p; }

		// For the host: the builder that LoadLevel(name) runs.
		public static void RegisterScene(string name, Action build) { EngineLoop.RegisterScene(name, build); }

		// For the host: set once the game has called Quit().
		public static bool isQuitRequested { get; private set; }

		internal static void SetLoadedLevel(string name) { s_LoadedLevel = name; }

		// The old scene goes and the new one is built at the end of the frame.
		public static void LoadLevel(string name) { EngineLoop.RequestLoad(name, null); }

		public static AsyncOperation LoadLevelAsync(string name)
		{
			var op = new AsyncOperation();
			EngineLoop.RequestLoad(name, op);
			return op;
		}

		public static void Quit()
		{
			isQuitRequested = true;
			PlayerPrefs.Save();
		}

		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
	}

	public static class Screen
	{
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class SystemInfo
	{
		// megabytes
		public static int systemMemorySize { get { return 4096; } }
	}
}
