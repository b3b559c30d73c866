/// <summary>
/// Builds a panel loader object name as "PanelLoader (X)". X is the enum name, except for three IDs
/// with fixed texts; for example, HelpAndSupport gives "PanelLoader (Help&amp;Support)".
/// </summary>
public static class ExtensionMethods
{
  public static string GetPanelLoaderName(this eMenuID menuId)
  {
    string panelName;
    switch (menuId)
    {
      case eMenuID.TempFacebook:
        panelName = "TEMP FC";
        break;
      case eMenuID.TempGameCenter:
        panelName = "TEMP GC";
        break;
      case eMenuID.HelpAndSupport:
        panelName = "Help&Support";
        break;
      default:
        panelName = menuId.ToString();
        break;
    }

    return string.Format("PanelLoader ({0})", panelName);
  }
}
