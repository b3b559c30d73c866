// Stand-in for the Google Play Games plugin: configuration and activation do nothing; Social stays not authenticated.
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
		public class Builder
		{
			public Builder EnableSavedGames()
			{
				return this;
			}

			public PlayGamesClientConfiguration Build()
			{
				return new PlayGamesClientConfiguration();
			}
		}
	}
}

namespace GooglePlayGames.BasicApi.SavedGame
{
	public interface ISavedGameMetadata
	{
		string Filename { get; }
	}
}

namespace GooglePlayGames
{
	public static class PlayGamesPlatform
	{
		public static bool DebugLogEnabled;

		public static void InitializeInstance(PlayGamesClientConfiguration configuration) { }

		public static void Activate() { }
	}
}
