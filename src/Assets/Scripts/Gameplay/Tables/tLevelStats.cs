/*
 * Holds one level's row from the level table: its act, level and group ids, title, goal time and
 * gem count, an absolute bronze score, and silver, gold and platinum factors that become score
 * thresholds against the total possible score. The XML element names match the public constants.
 * The ids produce both the flat level index and the load name that tLevelTable searches by. tMedal
 * gives the order that tMedalEx compares.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

public class tLevelStats
{
  /// <summary>
  /// Element names matching the strings in the XmlElement and XmlArray attributes below.
  /// </summary>
  public const string cName = "LevelTitle";
  public const string cActId = "ActId";
  public const string cLevelId = "LevelId";
  public const string cGroupId = "GroupId";
  public const string cBronzeScore = "BronzeScore";
  public const string cSilverScore = "SilverScore";
  public const string cGoldScore = "GoldScore";
  public const string cPlatinumScore = "PlatinumScore";
  public const string cGoalGems = "GoalGems";
  public const string cGoalTime = "LevelGoalTime";
  public const string cNextLevelAct = "NextLevelAct";
  public const string cNextLevel = "NextLevel";
  public const string cBoosts = "BoostList";

  private tLevelStats.tActId mActId;
  private tLevelStats.tLevelId mLevelId;
  private tLevelStats.tGroupId mGroupId;
  /// <summary>
  /// Defaults to the element name itself until the table supplies a title.
  /// </summary>
  private string mLevelTitle = "LevelTitle";
  private int mGoalTime;
  private int mGoalGems;
  /// <summary>
  /// Bronze is an absolute score, while the three float fields below are factors applied to the
  /// total possible score.
  /// </summary>
  private int mBronzeScore = 1000;
  private float mSilverScore;
  private float mGoldScore;
  private float mPlatinumScore;
  private tLevelStats.tActId mNextLevelActId;
  private tLevelStats.tLevelId mNextLevelId;
  private List<string> mBoostOffers = new List<string>();

  [XmlElement("LevelTitle")]
  public string Title
  {
    get
    {
      return this.mLevelTitle;
    }
    set
    {
      this.mLevelTitle = value;
    }
  }

  [XmlElement("ActId")]
  public tLevelStats.tActId ActId
  {
    get
    {
      return this.mActId;
    }
    set
    {
      this.mActId = value;
    }
  }

  [XmlElement("LevelId")]
  public tLevelStats.tLevelId LevelId
  {
    get
    {
      return this.mLevelId;
    }
    set
    {
      this.mLevelId = value;
    }
  }

  [XmlElement("GroupId")]
  public tLevelStats.tGroupId GroupId
  {
    get
    {
      return this.mGroupId;
    }
    set
    {
      this.mGroupId = value;
    }
  }

  [XmlElement("LevelGoalTime")]
  public int GoalTime
  {
    get
    {
      return this.mGoalTime;
    }
    set
    {
      this.mGoalTime = value;
    }
  }

  [XmlElement("GoalGems")]
  public int GoalGems
  {
    get
    {
      return this.mGoalGems;
    }
    set
    {
      this.mGoalGems = value;
    }
  }

  [XmlElement("BronzeScore")]
  public int BronzeScore
  {
    get
    {
      return this.mBronzeScore;
    }
    set
    {
      this.mBronzeScore = value;
    }
  }

  [XmlElement("SilverScore")]
  public float SilverPercent
  {
    get
    {
      return this.mSilverScore;
    }
    set
    {
      this.mSilverScore = value;
    }
  }

  [XmlElement("GoldScore")]
  public float GoldPercet
  {
    get
    {
      return this.mGoldScore;
    }
    set
    {
      this.mGoldScore = value;
    }
  }

  [XmlElement("PlatinumScore")]
  public float PlatinumPercent
  {
    get
    {
      return this.mPlatinumScore;
    }
    set
    {
      this.mPlatinumScore = value;
    }
  }

  [XmlElement("NextLevelAct")]
  public tLevelStats.tActId NextLevelActId
  {
    get
    {
      return this.mNextLevelActId;
    }
    set
    {
      this.mNextLevelActId = value;
    }
  }

  [XmlElement("NextLevel")]
  public tLevelStats.tLevelId NextLevelId
  {
    get
    {
      return this.mNextLevelId;
    }
    set
    {
      this.mNextLevelId = value;
    }
  }

  /// <summary>
  /// Serialized as a BoostList element holding one b element per boost string.
  /// </summary>
  [XmlArray("BoostList")]
  [XmlArrayItem("b")]
  public List<string> Boosts
  {
    get
    {
      return this.mBoostOffers;
    }
    private set
    {
      this.mBoostOffers = value;
    }
  }

  public int fGetLevelIndex()
  {
    // Flat zero-based index across acts, with 15 levels per act.
    return tLevelStatsExtension.fGetLevelIndex(this.ActId, this.LevelId);
  }

  public string fGetLoadName()
  {
    // Joins the 1-based descriptions, so Act1 with Level_1 gives "1_1", the same form as
    // tLevelTable's scene names.
    return tLevelStatsExtension.fGetIdDescription(this.mActId) + "_" + tLevelStatsExtension.fGetIdDescription(this.mLevelId);
  }

  public int fGetGoalTimeMs()
  {
    // Treats GoalTime as seconds: 90 becomes 90000.
    return this.GoalTime * 1000;
  }

  public int fGetGoalTime()
  {
    return this.GoalTime;
  }

  public string fGetLocalizedTitle()
  {
    // Shows the 1-based position before the localized title: Act2, Level_3 has index 17, giving
    // "18 - " followed by the title.
    return string.Format("{0} - {1}", (object) (this.fGetLevelIndex() + 1), (object) Localization.Localize(this.Title));
  }

  public int fGetBronzeThreshold()
  {
    return this.mBronzeScore;
  }

  public int fCalculateSilverThreshold()
  {
    return this.fCalculateThreshold(this.mSilverScore);
  }

  public int fCalculateGoldThreshold()
  {
    return this.fCalculateThreshold(this.mGoldScore);
  }

  public int fCalculatePlatinumThreshold()
  {
    return this.fCalculateThreshold(this.mPlatinumScore);
  }

  private int fCalculateThreshold(float scorePercent)
  {
    // The total comes from tScoreCalculator using the goal gems, a fixed 3 and the goal time; the
    // threshold is that total scaled by the factor and rounded to a multiple of 5.
    int num = tScoreCalculator.fCalculateTotalPossibleScore(this.GoalGems, 3, this.GoalTime);
    // Example: factor 0.5 and total 1234 give 617; divided by 5 that is 123.4, which rounds to
    // 123, and times 5 gives 615.
    return UnityEngine.Mathf.RoundToInt(scorePercent * (float) num / 5f) * 5;
  }

  /// <summary>
  /// Count follows the real members and serves as a sentinel, as in tPathNode's unset gate fields;
  /// each Description is the 1-based number used in load names.
  /// </summary>
  public enum tActId
  {
    [Description("1")]
    Act1,
    [Description("2")]
    Act2,
    [Description("3")]
    Act3,
    [Description("4")]
    Act4,
    [Description("5")]
    Act5,
    [Description("6")]
    Act6,
    Count,
  }

  /// <summary>
  /// Fifteen real levels per act, matching the factor 15 in fGetLevelIndex and tLevelTable.
  /// </summary>
  public enum tLevelId
  {
    [Description("1")]
    Level_1,
    [Description("2")]
    Level_2,
    [Description("3")]
    Level_3,
    [Description("4")]
    Level_4,
    [Description("5")]
    Level_5,
    [Description("6")]
    Level_6,
    [Description("7")]
    Level_7,
    [Description("8")]
    Level_8,
    [Description("9")]
    Level_9,
    [Description("10")]
    Level_10,
    [Description("11")]
    Level_11,
    [Description("12")]
    Level_12,
    [Description("13")]
    Level_13,
    [Description("14")]
    Level_14,
    [Description("15")]
    Level_15,
    Count,
  }

  public enum tGroupId
  {
    [Description("1")]
    Group_1,
    [Description("2")]
    Group_2,
    [Description("3")]
    Group_3,
    Count,
  }

  /// <summary>
  /// Declared best first, so a smaller value is a better medal; cNone and cInvalid sort after
  /// cBronze and so rank below every real medal in tMedalEx.
  /// </summary>
  public enum tMedal
  {
    cPlatinum,
    cGold,
    cSilver,
    cBronze,
    cNone,
    cInvalid,
  }
}
