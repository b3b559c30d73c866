// The trace channels of tTrace.
namespace Trace
{
	/// <summary>
	/// Each name is printed as the log line's prefix.
	/// </summary>
	public enum eTrace
	{
		Facebook,
		GemRewards,
		InGame,
		LevelMap,
		Player,
		Store
	}
}
