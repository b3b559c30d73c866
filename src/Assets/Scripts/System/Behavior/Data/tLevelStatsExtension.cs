/*
 * Turns act and level ids into their Description text by reflection, and flattens an act and level
 * into one zero-based index.
 */
using System.ComponentModel;
using System.Reflection;

public static class tLevelStatsExtension
{
  public static string fGetIdDescription(this tLevelStats.tLevelId id)
  {
    FieldInfo field = id.GetType().GetField(id.ToString());
    string description = tLevelStatsExtension.fGetDescription(field);
    if (description != null)
      return description;
    // Members without a Description, such as Count, fall back to their enum name.
    return id.ToString();
  }

  public static string fGetIdDescription(this tLevelStats.tActId id)
  {
    FieldInfo field = id.GetType().GetField(id.ToString());
    string description = tLevelStatsExtension.fGetDescription(field);
    if (description != null)
      return description;
    return id.ToString();
  }

  public static int fGetLevelIndex(this tLevelStats.tActId actId, tLevelStats.tLevelId levelId)
  {
    // Example: Act3, Level_5 gives 2 * 15 + 4 = 34; tLevelTable splits it back with / and %.
    return (int) actId * 15 + (int) levelId;
  }

  private static string fGetDescription(FieldInfo fieldInfo)
  {
    // Only attributes declared on the field itself are read, and the first one wins.
    DescriptionAttribute[] customAttributes = fieldInfo.GetCustomAttributes(typeof (DescriptionAttribute), false) as DescriptionAttribute[];
    if (customAttributes != null && customAttributes.Length > 0)
      return customAttributes[0].Description;
    return (string) null;
  }
}
