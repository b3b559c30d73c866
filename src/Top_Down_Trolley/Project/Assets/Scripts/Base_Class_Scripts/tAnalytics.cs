// Game analytics: events are written to the log (there is no analytics service).
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class tAnalytics
{
	public enum eEventType
	{
		BoostGained,
		BoostUsed,
		FirstTime,
		LevelComplete,
		LevelSelected,
		LevelStart,
		MenuView,
		Messages,
		PowerUpUsed,
		Tutorial
	}

	public enum eMessageStep
	{
		ErrorDialog,
		MagicWarning,
		OutOfGems,
		OutOfMagic
	}

	public enum eFirstTimeStep
	{
		FacebookConnectPrompt_No,
		FacebookConnectPrompt_Yes,
		IntroComplete,
		IntroSkip,
		MainMenuPlay,
		ViewContentDownloader1
	}

	public enum eLevelCompleteStep
	{
		None,
		Win,
		Lose,
		Quit
	}

	/// <summary>
	/// Formats a step for fFireEvent's log line as "step=&lt;name&gt;"; the enum constructors pass
	/// the member name, e.g. eLevelCompleteStep.Win gives "step=Win".
	/// </summary>
	public class tStep
	{
		private readonly string mName;

		public tStep(string name)
		{
			mName = name;
		}

		public tStep(eMessageStep step) : this(step.ToString())
		{
		}

		public tStep(eFirstTimeStep step) : this(step.ToString())
		{
		}

		public tStep(eLevelCompleteStep step) : this(step.ToString())
		{
		}

		public override string ToString()
		{
			return "step=" + mName;
		}
	}

	public class tLevel
	{
		private readonly string mName;

		public tLevel(tLevelStats levelStats)
		{
			// A null level stats logs as "level=none".
			mName = (levelStats != null) ? levelStats.fGetLoadName() : "none";
		}

		public tLevel(tLevelStats.tActId actId, tLevelStats.tLevelId levelId)
		{
			// Joins the act's and the level's id descriptions with an underscore.
			mName = actId.fGetIdDescription() + "_" + levelId.fGetIdDescription();
		}

		public override string ToString()
		{
			return "level=" + mName;
		}
	}

	/// <summary>
	/// Session start and end are only log lines.
	/// </summary>
	public static void fInitialize()
	{
		Debug.Log("tAnalytics: session start");
	}

	public static void fShutdown()
	{
		Debug.Log("tAnalytics: session end");
	}

	/// <summary>
	/// Pairs the arguments as key, then value; a lone last argument is dropped, e.g. ("a", 1, "b")
	/// gives only a=1. A repeated key keeps its last value, and a null key throws on ToString.
	/// </summary>
	public static Dictionary<string, object> fCreateTags(params object[] keyValuePairs)
	{
		Dictionary<string, object> tags = new Dictionary<string, object>();
		for (int i = 0; i + 1 < keyValuePairs.Length; i += 2)
		{
			tags[keyValuePairs[i].ToString()] = keyValuePairs[i + 1];
		}
		return tags;
	}

	/// <summary>
	/// Writes one log line: the event type, then each detail in order. A tags dictionary expands to
	/// " key=value" per entry, and any other detail is appended by its ToString, e.g. a tStep adds
	/// " step=Win". A null detail adds just a space.
	/// </summary>
	public static void fFireEvent(eEventType eventType, params object[] details)
	{
		StringBuilder line = new StringBuilder("tAnalytics: " + eventType);
		foreach (object detail in details)
		{
			Dictionary<string, object> tags = detail as Dictionary<string, object>;
			if (tags == null)
			{
				line.Append(" " + detail);
				continue;
			}
			foreach (KeyValuePair<string, object> tag in tags)
			{
				line.Append(" " + tag.Key + "=" + tag.Value);
			}
		}
		Debug.Log(line.ToString());
	}
}
