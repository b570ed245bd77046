// Stand-in for the Google Play Games plug-in (a sign-in service), which can't be had here: the platform and its signed-in user; each call prints a transcript line and answers success.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		static PlayGamesPlatform sInstance;

		readonly PlayGamesLocalUser mLocalUser = new PlayGamesLocalUser();

		public static bool DebugLogEnabled { get; set; }

		/// <summary>Makes this platform Social.Active; after Engine.Reset put the default one back, a new platform starts signed out.</summary>
		public static PlayGamesPlatform Activate()
		{
			if (sInstance == null || Social.Active != sInstance) sInstance = new PlayGamesPlatform();
			Social.Active = sInstance;
			return sInstance;
		}

		public ILocalUser localUser
		{
			get { return mLocalUser; }
		}

		public void ShowLeaderboardUI(string leaderboardId)
		{
			Engine.Print("leaderboard " + leaderboardId);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			Engine.Print("score " + score.ToString(CultureInfo.InvariantCulture) + " to " + board);
			if (callback != null) callback(true);
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Engine.Print("achievement " + achievementID + " " + progress.ToString(CultureInfo.InvariantCulture));
			if (callback != null) callback(true);
		}
	}

	/// <summary>The player of the sign-in service; Authenticate always signs in.</summary>
	public class PlayGamesLocalUser : ILocalUser
	{
		bool mAuthenticated;

		public bool authenticated
		{
			get { return mAuthenticated; }
		}

		public void Authenticate(Action<bool> callback)
		{
			mAuthenticated = true;
			Engine.Print("signed in");
			if (callback != null) callback(true);
		}
	}
}
