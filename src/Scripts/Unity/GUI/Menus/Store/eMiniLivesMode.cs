// Where the lives (magic) purchase menu is shown: on the level map or during play.
public enum eMiniLivesMode
{
	Map,
	Play
}
