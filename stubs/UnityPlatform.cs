// Stand-in for UnityEngine's device and runtime facts (Screen, Time, Application, SystemInfo, Debug):
// values the host sets, as on an Android phone, and log lines printed to standard output.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; set; } = 1080;
		public static int height { get; set; } = 1920;
		public static float dpi { get; set; } = 440f;
		public static int sleepTimeout { get; set; }
	}

	public static class Time
	{
		public static float deltaTime { get; set; } = 1f / 60f;
		public static float time { get; set; }
	}

	public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }

	public static class Application
	{
		public static int targetFrameRate { get; set; } = -1;
		public static bool isEditor => false;
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "unity-persistent-data");

		public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
	}

	public static class SystemInfo
	{
		public static int systemMemorySize => 4096;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogError(object message) => Console.WriteLine("ERROR: " + message);

		// Pauses the editor in Unity; there is no editor here.
		public static void Break() { }
	}
}
