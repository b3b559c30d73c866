/*
 * Inventory screen with a potions tab and a princes tab that share one UIGrid. Start opens the
 * potions tab and shows the gem count. Switching tabs disables the current tab's UIButtonMessage,
 * clears the grid and shows or hides the two prince buttons, and the potions tab also adds the
 * store button template and requests a grid reposition. Item button clicks are passed on through
 * the messenger as slotItemSelected with the item type.
 */
using UnityEngine;

public class tInventoryScreen : tScreen
{

    public const string cExitButtonId = "exit_button";

	public const string cSlotItemSelectedEvent = "slotItemSelected";

	[SerializeField]
	private GameObject mGrid;

    [SerializeField]
    private UIButton mPotionsButton;

    [SerializeField]
    private UIButton mPrincesButton;

	[SerializeField]
	private GameObject mStoreButtonTemplate;

    [SerializeField]
    private UILabel mGemCount;

    [SerializeField]
    private GameObject mTempPrince1Button;

    [SerializeField]
    private GameObject mTempPrince2Button;

	protected override void Awake()
	{
		base.Awake();

        mTempPrince1Button.SetActive(false);
        mTempPrince2Button.SetActive(false);
	}

	protected void Start()
	{
		
		fShowInventoryPotions();

        mGemCount.text = tGame.Instance.Player.PlayerState.Inventory.fSTORE_GemCount().ToString();
	}

	private void fOnClickEvent(tScreenButton button)
	{
		// Only buttons with id "item_button" are handled, and the as-cast skips any that are not
		// tInventoryItemButton.
		if(button.fGetButtonId() == "item_button")
		{
			tInventoryItemButton invButton = button as tInventoryItemButton;

			if(invButton != null)
			{
				nMessenger.tMessenger<string>.fInvoke(cSlotItemSelectedEvent, invButton.fGetItemType());
			}
		}
	}

    public void fSelectPrinceOne()
    {
        tGame.Instance.Player.PlayerState.Inventory.SelectedPrinceVersion = 1;
    }

    public void fSelectPrinceTwo()
    {
        // The second prince stores version 5, not 2.
        tGame.Instance.Player.PlayerState.Inventory.SelectedPrinceVersion = 5;
    }

    private void fShowInventoryPrinces()
    {
        // Disabling the open tab's UIButtonMessage keeps a click on it from rebuilding the tab it
        // is already on.
        mPotionsButton.GetComponent<UIButtonMessage>().enabled = true;
        mPrincesButton.GetComponent<UIButtonMessage>().enabled = false;

        fClearScrollList();

        mTempPrince1Button.SetActive(true);
        mTempPrince2Button.SetActive(true);
    }

    private bool fIsShowablePotion(string t)
    {
        return false;
    }


    private void fShowInventoryPotions()
    {
        mPotionsButton.GetComponent<UIButtonMessage>().enabled = false;
        mPrincesButton.GetComponent<UIButtonMessage>().enabled = true;

        fClearScrollList();

        mTempPrince1Button.SetActive(false);
        mTempPrince2Button.SetActive(false);

		fAddDefaultButtons();

		mGrid.GetComponent<UIGrid>().repositionNow = true;
    }

    private void fClearScrollList()
    {
        // Unity destroys these objects at the end of the frame, so they remain children of the
        // grid until then.
        foreach(Transform child in mGrid.transform)
        {
            Debug.Log(child.gameObject.name);
            Destroy(child.gameObject);
        }
    }

    private void fAddDefaultButtons()
    {
        NGUITools.AddChild(mGrid, mStoreButtonTemplate);
    }

	private tInventoryItemButton fFindExistingButton(string searchType)
	{
		// Inactive buttons are included; the first button whose item type matches is returned, or
		// null if none matches.
		tInventoryItemButton[] buttons = mGrid.transform.GetComponentsInChildren<tInventoryItemButton>(true);

		foreach(tInventoryItemButton button in buttons)
		{
            if (button.fGetItemType() == searchType)
			{
				return button;
			}
		}

		return null;
	}
    
}
