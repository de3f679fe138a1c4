// Stand-in for Unity's game services (UnityEngine.Social, UnityEngine.SocialPlatforms.ILocalUser) and
// the Google Play Games plug-in: sign-in succeeds, and reported scores and progress are kept.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
	}
}

namespace UnityEngine
{
	public static class Social
	{
		sealed class LocalUser : ILocalUser
		{
			public void Authenticate(Action<bool> callback) => callback?.Invoke(true);
		}

		static readonly Dictionary<string, long> scores = new Dictionary<string, long>();
		static readonly Dictionary<string, double> progress = new Dictionary<string, double>();

		public static ILocalUser localUser { get; } = new LocalUser();

		// Host/test-facing: the last score reported per board, and the last progress reported per id.
		public static IReadOnlyDictionary<string, long> ReportedScores => scores;
		public static IReadOnlyDictionary<string, double> ReportedProgress => progress;

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			scores[board] = score;
			callback?.Invoke(true);
		}

		public static void ReportProgress(string achievementID, double progressValue, Action<bool> callback)
		{
			progress[achievementID] = progressValue;
			callback?.Invoke(true);
		}

		public static void ShowLeaderboardUI()
		{
			foreach (KeyValuePair<string, long> kv in scores)
				Console.WriteLine("Leaderboard " + kv.Key + ": " + kv.Value);
		}
	}
}

namespace GooglePlayGames
{
	public sealed class PlayGamesPlatform
	{
		static readonly PlayGamesPlatform instance = new PlayGamesPlatform();

		public static bool DebugLogEnabled { get; set; }

		public static PlayGamesPlatform Activate() => instance;
	}
}
