// Stand-in for the Google Play Games sign-in and leaderboard service: a local player signs in at
// once, the best score of each leaderboard is kept in memory, and the leaderboard is printed.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class Invitation { }

	public class TurnBasedMatch { }
}

namespace GooglePlayGames.BasicApi
{
	public delegate void InvitationReceivedDelegate(Invitation invitation, bool shouldAutoAccept);

	public delegate void MatchDelegate(TurnBasedMatch match, bool shouldAutoLaunch);

	public struct PlayGamesClientConfiguration
	{
		public class Builder
		{
			public Builder EnableSavedGames() { return this; }
			public Builder WithInvitationDelegate(InvitationReceivedDelegate invitationDelegate) { return this; }
			public Builder WithMatchDelegate(MatchDelegate matchDelegate) { return this; }
			public Builder RequireGooglePlus() { return this; }
			public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
		}
	}
}

namespace GooglePlayGames
{
	public class PlayGamesLocalUser : ILocalUser
	{
		public bool authenticated { get; internal set; }

		public void Authenticate(Action<bool> callback)
		{
			authenticated = true;
			callback(true);
		}
	}

	public class PlayGamesPlatform : ISocialPlatform
	{
		public static PlayGamesPlatform Instance { get; private set; } = new PlayGamesPlatform();
		public static bool DebugLogEnabled;
		private readonly PlayGamesLocalUser user = new PlayGamesLocalUser();
		private readonly SortedDictionary<string, long> bestScores = new SortedDictionary<string, long>();

		public static void InitializeInstance(PlayGamesClientConfiguration configuration) { Instance = new PlayGamesPlatform(); }

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser { get { return user; } }

		public void SignOut() { user.authenticated = false; }

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (!bestScores.TryGetValue(board, out long best) || score > best)
				bestScores[board] = score;
			callback(true);
		}

		public void ShowLeaderboardUI()
		{
			Console.WriteLine("leaderboard:");
			foreach (KeyValuePair<string, long> entry in bestScores)
				Console.WriteLine("  " + entry.Key + " " + entry.Value);
		}
	}
}
