/*
 * Loads every tLevelStats row from the LevelTable resource and stores the rows per act, sorted by
 * level, in a jagged array indexed by act and then by position. fInitialize must run before any
 * lookup, since it both sizes and fills the array. Lookups go by act and level, by flat index, by
 * group within an act, or by load name.
 */
using Quamebex;
using System;
using System.Collections.Generic;

public class tLevelTable
{
  public const string cResourcePath = "Tables/LevelTable";
  public const string cTitleMenuSceneName = "TitleMenu";
  public const string cTutorialSceneName = "1_0";
  public const string cLevelMapSceneName = "LevelMap";
  public const string cLevelOneSceneName = "1_1";
  private tLevelStats[][] mLevelInfoTable;

  public void fInitialize()
  {
    // The outer array gets one slot per tLevelId name, Count included, and acts index into it; an
    // act with no rows keeps a null slot.
    int length = Enum.GetNames(typeof (tLevelStats.tLevelId)).Length;
    this.mLevelInfoTable = new tLevelStats[length][];
    this.fLoadTable();
  }

  public tLevelStats fGetLevelStats(int levelIndex)
  {
    if (levelIndex < 0)
      return (tLevelStats) null;
    int num = 15;
    // Inverse of fGetLevelIndex: index 34 gives act 2 and level 4, that is Act3, Level_5.
    int actId = levelIndex / num;
    int levelId = levelIndex % num;
    return this.fGetLevelStats((tLevelStats.tActId) actId, (tLevelStats.tLevelId) levelId);
  }

  public tLevelStats fGetLevelStats(tLevelStats.tActId actId, tLevelStats.tLevelId levelId)
  {
    // Position equals level id only when an act's rows run from Level_1 without gaps, because the
    // inner arrays are packed after sorting.
    return this.mLevelInfoTable[(int) actId][(int) levelId];
  }

  public List<tLevelStats> fGetLevelsForGroup(tLevelStats.tActId actId, tLevelStats.tGroupId groupId)
  {
    List<tLevelStats> list = new List<tLevelStats>();
    foreach (tLevelStats tLevelStats in this.mLevelInfoTable[(int) actId])
    {
      if (tLevelStats.GroupId == groupId)
        list.Add(tLevelStats);
    }
    return list;
  }

  public tLevelStats fGetLevelStatsByLoadName(string levelLoadName)
  {
    foreach (tLevelStats[] tLevelStatsArray in this.mLevelInfoTable)
    {
      // The search ends at the first act with no rows, so acts after it are not searched.
      if (tLevelStatsArray == null)
        return (tLevelStats) null;
      foreach (tLevelStats tLevelStats in tLevelStatsArray)
      {
        if (tLevelStats.fGetLoadName() == levelLoadName)
          return tLevelStats;
      }
    }
    return (tLevelStats) null;
  }

  public tLevelStats fGetLastUnlocked()
  {
    tPlayer player = tGame.Instance.Player;
    return this.fGetLevelStats(player.ActId, player.LevelId);
  }

  public tLevelStats.tGroupId fGetAct1GroupUnlocked()
  {
    return tLevelStats.tGroupId.Group_1;
  }

  public tLevelStats.tGroupId fGetAct2GroupUnlocked()
  {
    return tLevelStats.tGroupId.Group_1;
  }

  public tLevelStats.tGroupId fGetAct3GroupUnlocked()
  {
    return tLevelStats.tGroupId.Group_1;
  }

  public tLevelStats fGetFirstLevel()
  {
    return this.fGetLevelStats(tLevelStats.tActId.Act1, tLevelStats.tLevelId.Level_1);
  }

  private void fLoadTable()
  {
    List<tLevelStats> levelStatsList = tXmlSerializer.fXmlDeserializeType<List<tLevelStats>>("Tables/LevelTable");
    if (levelStatsList != null)
    {
      Dictionary<tLevelStats.tActId, List<tLevelStats>> actActList = new Dictionary<tLevelStats.tActId, List<tLevelStats>>();
      for (int index = 0; index < levelStatsList.Count; ++index)
      {
        List<tLevelStats> tLevelStatsList;
        if (actActList.TryGetValue(levelStatsList[index].ActId, out tLevelStatsList))
        {
          tLevelStatsList.Add(levelStatsList[index]);
        }
        else
        {
          tLevelStatsList = new List<tLevelStats>();
          tLevelStatsList.Add(levelStatsList[index]);
          actActList.Add(levelStatsList[index].ActId, tLevelStatsList);
        }
      }
      foreach (KeyValuePair<tLevelStats.tActId, List<tLevelStats>> keyValuePair in actActList)
      {
        // Sorting by the enum's underlying value keeps each act's rows in level order, whatever
        // order the XML lists them in.
        keyValuePair.Value.Sort((Comparison<tLevelStats>) ((x, y) => x.LevelId.CompareTo((Enum) y.LevelId)));
        this.mLevelInfoTable[(int) keyValuePair.Key] = keyValuePair.Value.ToArray();
      }
    }
    else
      tLogger.fLogError("tStatsContainer::fInitialize( ) - Could not deserialize level table!");
  }

  private void fOnUnlockLevelsEvent()
  {
  }
}
