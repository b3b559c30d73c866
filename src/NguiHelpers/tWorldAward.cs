using UnityEngine;

/// <summary>
/// An abstract class for rewards shown in the world when awarded to the player.
/// </summary>
public abstract class tWorldAward : MonoBehaviour
{
    protected string ItemId
    {
        get;
        private set;
    }

    protected int Number
    {
        get;
        private set;
    }

    /// <summary>
    /// Sets the reward to be awarded.
    /// </summary>
    /// <param name="itemId">The id of the item that was given to the player.</param>
    /// <param name="number">The amount of the item that was given to the player.</param>
    public void fSetReward(string itemId, int number)
    {
        ItemId = itemId;
        Number = number;
    }
}
