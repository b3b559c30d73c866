/// <summary>
/// Ranks medals by enum order, where a lower value such as cPlatinum counts as better.
/// </summary>
public static class tMedalEx
{
  public static bool fIsBetter(this tLevelStats.tMedal a, tLevelStats.tMedal b)
  {
    return (int) a < (int) b;
  }

  public static bool fIsEqualOrBetter(this tLevelStats.tMedal a, tLevelStats.tMedal b)
  {
    return (int) a <= (int) b;
  }
}
