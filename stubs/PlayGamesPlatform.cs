// Stand-in for the games service's client (plain stand-in, no service here): reported achievements and
// best scores are kept in playgames.json in the data folder; the screens print what they would show.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		class Record
		{
			public Dictionary<string, double> achievements { get; set; } = new Dictionary<string, double>();
			public Dictionary<string, long> scores { get; set; } = new Dictionary<string, long>();
		}

		class Achievement : IAchievement
		{
			public string id { get; set; }
			public bool completed { get; set; }
		}

		static string FilePath => Path.Combine(Application.persistentDataPath, "playgames.json");
		static Record Load() => File.Exists(FilePath) ? JsonSerializer.Deserialize<Record>(File.ReadAllText(FilePath)) : new Record();
		static void Save(Record r) => File.WriteAllText(FilePath, JsonSerializer.Serialize(r));

		/// <summary>
		/// Keeps the higher progress in a local file and calls back true at once, unlike the real
		/// client, which reports to the games service and can report failure.
		/// </summary>
		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Record r = Load();
			r.achievements[achievementID] = Math.Max(progress, r.achievements.GetValueOrDefault(achievementID));
			Save(r);
			callback(true);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			Record r = Load();
			r.scores[board] = Math.Max(score, r.scores.GetValueOrDefault(board));
			Save(r);
			callback(true);
		}

		public void LoadAchievements(Action<IAchievement[]> callback) =>
			callback(Load().achievements.Select(a => (IAchievement)new Achievement { id = a.Key, completed = a.Value >= 100 }).ToArray());

		public void ShowAchievementsUI()
		{
			Debug.Log("[Achievements screen]");
			foreach (var a in Load().achievements) Debug.Log("  " + a.Key + " " + a.Value + "%");
		}

		public void ShowLeaderboardUI(string leaderboardId) =>
			Debug.Log("[Leaderboard screen] " + leaderboardId + " best: " + Load().scores.GetValueOrDefault(leaderboardId));
	}
}
