// Stands in for UnityEngine.Application: the paths the host sets, an editor platform, the log event.
using System;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaLocalAreaNetwork = 2
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		// Every Debug.Log* message (tests watch it for logged exceptions).
		public static event LogCallback logMessageReceived;

		internal static void Report(string text, LogType type)
		{
			LogCallback cb = logMessageReceived;
			if (cb != null)
			{
				cb(text, string.Empty, type);
			}
		}

		// An editor the code names, so its editor branches read the data from dataPath.
		public static RuntimePlatform platform { get { return RuntimePlatform.OSXEditor; } }

		public static string dataPath { get { return Engine.dataPath; } }
		public static string streamingAssetsPath { get { return Engine.dataPath + "/StreamingAssets"; } }

		public static string version { get { return "1.0"; } }

		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

		// The editor ignores Quit; so does the stand-in (the host ends at the end of its input).
		public static void Quit()
		{
		}
	}
}
