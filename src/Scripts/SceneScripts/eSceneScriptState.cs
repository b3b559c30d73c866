/// <summary>
/// Outcome of a scene script: still playing, won or lost.
/// </summary>
public enum eSceneScriptState
{
	Playing,
	Win,
	Lose
}
