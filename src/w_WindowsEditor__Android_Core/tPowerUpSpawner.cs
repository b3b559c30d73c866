/*
 * A purchase point for one power-up type. It shows an idle visual and a gem cost. A click checks
 * the gem count, charges through the inventory when the cost is above zero, and creates a tPowerUp
 * pickup as its child. While the pickup exists, the spawner hides its own collider and visual. The
 * pickup's destruction calls fSetSpawnerEnabled(true), which shows the spawner again, or in
 * auto-spawn mode creates a new pickup at once.
 */
using System;
using UnityEngine;


public class tPowerUpSpawner : MonoBehaviour
{
    public const string mIdle = "PowerUp_InactiveIdle";

    /// <summary>
    /// Starts with an empty delegate so the raise in fPurchaseComplete needs no null check.
    /// </summary>
    public event EventHandler<EventArgs> OnPowerUpActivated = delegate { };

    [SerializeField]
    tPowerUp.PowerUp mPowerUp;

    [SerializeField]
    private tPowerUpLoader mFlyingMachinePowerUp;

    [SerializeField]
    private tPowerUpLoader mKingPowerUp;

    [SerializeField]
    private tPowerUpLoader mQueenPowerUp;

    [SerializeField]
    private tPowerUpLoader mSwordPowerUp;

    [SerializeField]
    UILabel mPowerUpCost;

    [SerializeField]
    UISprite mGemIcon;

    [SerializeField]
    UISprite mCostBracket;

    [SerializeField]
    tFlyingMachineGroup mFlyingMachineGroup;

    [SerializeField]
    private bool SetCostZero = false;

    [SerializeField]
    AudioClip PurchaseSFX;

    /// <summary>
    /// Follows OnEnable and OnDisable; while false, fSetSpawnerEnabled does nothing.
    /// </summary>
    bool mAllowSpawn = false;

    GameObject mSpawnedPowerup;
    tPowerUp mSpawnedPowerupComponent;

    tPowerUpLoader mCurrentPowerUp;

    int mCost;
    iOffer mOffer;

    /// <summary>
    /// Set by fUnlockPowerUp. Enabling the spawner then spawns a pickup instead of showing the buy
    /// visuals.
    /// </summary>
    bool mAutoSpawn = false;
    /// <summary>
    /// Once true, the cost labels stay hidden and the loader visual shows its active effect.
    /// </summary>
    bool mPurchased = false;

    bool mRoyaled = false;

    /// <summary>
    /// After a purchase, enabling sets mCost to 0 and still hides the labels. The next click then
    /// passes 0, takes no gems and spawns again.
    /// </summary>
    public void fSetSpawnerEnabled(bool enable)
    {
        if (mAllowSpawn)
        {
            if (mAutoSpawn && enable)
            {
                fPurchaseComplete(false);
            }
            else
            {
                gameObject.collider.enabled = enable;
                fSetPowerUpEnabled(enable);

                if (mPurchased)
                {
                    mCost = 0;
                    enable = false;
                }

                mGemIcon.enabled = enable;
                mCostBracket.enabled = enable;
                mPowerUpCost.enabled = enable;
            }
        }
    }

    /// <summary>
    /// Spawns at once without a charge and without the PowerUpUsed analytics event; later enables
    /// respawn automatically.
    /// </summary>
    public void fUnlockPowerUp()
    {
        mAutoSpawn = true;
        fPurchaseComplete(false);
    }

    public void fRoyalTreatment()
    {
        // mPurchased is set before the enable call so the labels are hidden in it. mRoyaled keeps
        // a later fSetPowerUpCost at zero.
        mPurchased = true;
        mRoyaled = true;
        fSetSpawnerEnabled(true);
        mCost = 0;
        mPowerUpCost.text = mCost.ToString();
    }

    void Start()
    {
        gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y, 0);
        fSetPowerUpEnabled(true);
        fSetPowerUpCost();
    }

    void OnEnable()
    {
        mAllowSpawn = true;
    }

    void OnDisable()
    {
        mAllowSpawn = false;
    }

    void OnClick()
    {
        fTryPurchase(mCost);
    }

    /// <summary>
    /// The idle clip plays only if an Animation exists. Once purchased, fShowActiveEffect is
    /// broadcast to the loader's components, such as tPowerup_Icon.
    /// </summary>
    void fSetPowerUpEnabled(bool enable)
    {
        switch (mPowerUp)
        {
            case tPowerUp.PowerUp.Sword:
                mSwordPowerUp.gameObject.SetActive(enable);
                if (enable)
                {
                    if (mSwordPowerUp.GetComponentInChildren<Animation>())
                    {
                        mSwordPowerUp.GetComponentInChildren<Animation>().Play(mIdle);
                    }

                    if (mPurchased)
                    {
                        mSwordPowerUp.BroadcastMessage("fShowActiveEffect");
                    }
                }
                break;

            case tPowerUp.PowerUp.Plushkin:
                mFlyingMachinePowerUp.gameObject.SetActive(enable);
                if (enable)
                {
                    if (mFlyingMachinePowerUp.GetComponentInChildren<Animation>())
                    {
                        mFlyingMachinePowerUp.GetComponentInChildren<Animation>().Play(mIdle);
                    }

                    if (mPurchased)
                    {
                        mFlyingMachinePowerUp.BroadcastMessage("fShowActiveEffect");
                    }
                }

                break;

            case tPowerUp.PowerUp.King:
                mKingPowerUp.gameObject.SetActive(enable);
                if (enable)
                {
                    if (mKingPowerUp.GetComponentInChildren<Animation>())
                    {
                        mKingPowerUp.GetComponentInChildren<Animation>().Play(mIdle);
                    }

                    if (mPurchased)
                    {
                        mKingPowerUp.BroadcastMessage("fShowActiveEffect");
                    }
                }

                break;

            case tPowerUp.PowerUp.Queen:
                mQueenPowerUp.gameObject.SetActive(enable);
                if (enable)
                {
                    if (mQueenPowerUp.GetComponentInChildren<Animation>())
                    {
                        mQueenPowerUp.GetComponentInChildren<Animation>().Play(mIdle);
                    }

                    if (mPurchased)
                    {
                        mQueenPowerUp.BroadcastMessage("fShowActiveEffect");
                    }
                }

                break;
            default:
                break;
        }
    }

    void fSetPowerUpCost()
    {
        // The offer is looked up by the enum name, for example "Sword".
        mOffer = tInventoryData.fSTORE_GetOffer(mPowerUp.ToString());

        if (mRoyaled)
        {
            mCost = 0;
        }
        else
        {
            // The cast to int cuts off any fraction of the gem cost.
            mCost = SetCostZero ? 0 : (int)tInventoryData.fSTORE_GetGemCost(mOffer);
        }

        mPowerUpCost.text = mCost.ToString();
    }

    void fTryPurchase(int gemCost)
    {
        // Affordability is checked against the gemCost argument. No gems are taken when the cost
        // is 0, but the messenger event and the spawn still run.
        if (fCheckCanAfford(gemCost))
        {
            if (mCost > 0)
            {
                tGame.Instance.Player.PlayerState.Inventory.fSTORE_PurchaseOfferWithGems(mOffer, fPurchaseEnforcer);
            }


            nMessenger.tMessenger<tPowerUp.PowerUp, int>.fInvoke("player_purchase", mPowerUp, mCost);

            fPurchaseComplete(true);
            if (PurchaseSFX != null)
            {
                AudioSource.PlayClipAtPoint(PurchaseSFX, transform.position, 0.5f);
            }

        }
        else
        {
            fCannotAfford();
        }
    }

    bool fCheckCanAfford(int gemCost)
    {
        // An equal count is enough: a cost of 5 with 5 gems passes.
        if (gemCost <= tGame.Instance.Player.PlayerState.Inventory.fSTORE_GemCount())
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Pauses the scene, logs the out-of-gems event and opens the NotEnoughGems menu. Only a
    /// tPopupScreen found in that menu unpauses on close.
    /// </summary>
    void fCannotAfford()
    {
        tGame.Instance.fSetScenePaused(true);
		tAnalytics.fFireEvent(
			tAnalytics.eEventType.Messages, 
			new tAnalytics.tStep(tAnalytics.eMessageStep.OutOfGems), 
			new tAnalytics.tLevel(tGame.Instance.CurrentSceneStats));

		tGame.Instance.MenuFramework.ChangeTo(eMenuID.NotEnoughGems);

		tPopupScreen popup = tGame.Instance.MenuFramework.fGetCurrentMenuObject().GetComponentInChildren<tPopupScreen>();
		
		if(popup != null)
		{
			popup.OnClose = () => {
				tGame.Instance.fSetScenePaused(false);
			};
		}
    }

    void fPurchaseComplete(bool justSpentGems)
    {
        mPurchased = true;
        
        if (justSpentGems)
        {
            tAnalytics.fFireEvent(
                tAnalytics.eEventType.PowerUpUsed,
                new tAnalytics.tStep(mPowerUp.ToString()),
                new tAnalytics.tLevel(tGame.Instance.CurrentSceneStats),
                tAnalytics.fCreateTags("cost", mCost));
        }

        // Destroys the previous pickup so that only one pickup belongs to this spawner.
        if (mSpawnedPowerup != null)
        {
            Destroy(mSpawnedPowerup);
        }

        // Created at the spawner's position and then reparented with unit local scale and zero
        // local position. The type is set before the pickup's Start runs.
        mSpawnedPowerup = (GameObject)Instantiate(Resources.Load("Prefabs/powerup_pf"), gameObject.transform.position, Quaternion.identity);
        mSpawnedPowerupComponent = mSpawnedPowerup.GetComponent(typeof(tPowerUp)) as tPowerUp;
        mSpawnedPowerupComponent.fSetPowerUp(mPowerUp);
        mSpawnedPowerupComponent.fSetSpawner(this);
        mSpawnedPowerup.transform.parent = gameObject.transform;
        mSpawnedPowerup.transform.localScale = new Vector3(1f, 1f, 1f);
        mSpawnedPowerup.transform.localPosition = new Vector3(0f, 0f, 0f);

        if(mPowerUp == tPowerUp.PowerUp.Plushkin && mFlyingMachineGroup != null)
        {
            mSpawnedPowerupComponent.fSetFlyingMachineGroup(mFlyingMachineGroup);
        }

        // Hides this spawner while the pickup exists; with mPurchased set, the cost labels are
        // hidden too.
        fSetSpawnerEnabled(false);

        OnPowerUpActivated(this, new EventArgs());
    }

    void fPurchaseEnforcer(tGameServer.tPurchaseResponseArgs args)
    {
        // Passes the purchase response to tErrorDialog.fCheckIfSucceeded with true as its second
        // argument.
        if (!tErrorDialog.fCheckIfSucceeded(args, true))
        {
            return;
        }
    }

    void fPopupClose()
    {
        // Unpauses the scene, the same action as the popup close handler set in fCannotAfford.
        tGame.Instance.fSetScenePaused(false);
    }
}
