// Stand-in for Unity's Social and UnityEngine.SocialPlatforms (Game Center): the local user is never authenticated.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		string id { get; }
		string userName { get; }
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public class LocalUser : ILocalUser
	{
		public string id { get { return ""; } }
		public string userName { get { return ""; } }
		public bool authenticated { get { return false; } }
		/// <summary>
		/// Fails at once with false and never signs in, whereas Unity asks the active social
		/// platform to authenticate.
		/// </summary>
		public void Authenticate(Action<bool> callback) { if (callback != null) callback(false); }
	}
}

namespace UnityEngine
{
	public static class Social
	{
		static readonly ILocalUser user = new LocalUser();

		public static ILocalUser localUser { get { return user; } }
		public static void ReportScore(long score, string board, Action<bool> callback) { if (callback != null) callback(false); }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { if (callback != null) callback(false); }
		public static void ShowAchievementsUI() { }
		public static void ShowLeaderboardUI() { }
	}
}
