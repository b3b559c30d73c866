// Failure of the saved-games store (tSavedGamesPlayer).
using System;

public class SaveGamesException : Exception
{
	public SaveGamesException(string message, Exception inner) : base(message, inner)
	{
	}
}
