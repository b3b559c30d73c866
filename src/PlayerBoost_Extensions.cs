using UnityEngine;

/// <summary>
/// Contains static helper methods for the PlayerBoost enum type.
/// </summary>
public static class PlayerBoost_Extensions
{
    /// <summary>
    /// Returns the inventory item Id for the specified boost.
    /// </summary>
    /// <returns>The inventory item identifier.</returns>
    /// <param name="boost">Boost.</param>
    public static string InventoryItemId(this PlayerBoost boost)
    {
        switch (boost)
        {
            case PlayerBoost.GemMagnet:
                return "gemMagnet";

            case PlayerBoost.FireShield:
                return "fireShield";

            case PlayerBoost.EzTime:
                return "ezTime";

            case PlayerBoost.SwiftGuide:
                return "swiftGuide";

            default:
                return string.Empty;
        }
    }
}
