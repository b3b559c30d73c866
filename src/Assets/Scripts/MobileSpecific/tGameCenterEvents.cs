/*
 * Static parameterless event hooks for sign-in and achievement loading.
 */
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine.SocialPlatforms;

public class tGameCenterEvents {
    #region Internal references

    public delegate void Action();

    /// <summary>
    /// Each hook starts as an empty delegate, so it can be invoked without a null check.
    /// </summary>
    public static Action fOnAuthenticate = delegate { };
    public static Action fOnAchievementsLoad = delegate { };
    public static Action fOnAchievementDescriptionsLoad = delegate { };

    #endregion
}
