/*
 * Shows the sprite of the item whose id fSetReward stored, on a panel left fully transparent, and
 * destroys its own object when fEnd is called.
 */
using UnityEngine;

/// <summary>
/// Shows a boost item awarded to the player.
/// </summary>
public class tBoostWorldAward : tWorldAward
{
    [SerializeField]
    private UISprite mSprite;

    [SerializeField]
    private UIPanel mContainerPanel;

    private void Start()
    {
        // ItemId is set only by fSetReward, so that call has to happen before Start runs.
        var def = tInventoryData.fGetItemDef(ItemId);
        if(def == null)
        {
            Debug.LogError("tBoostWorldAward - item id is not a real thing [" + ItemId + "]");
            return;
        }

        mSprite.spriteName = def.SpriteName;

        mContainerPanel.alpha = 0.0f;
    }

    public void fEnd()
    {
       Destroy(gameObject);
    }
}
