/*
 * Shows up to ten incoming requests as checkable rows in a draggable grid and lets the player
 * accept the checked ones. While the menu exists it is registered with the game's request manager
 * and that manager's refresh flag is off; OnDestroy unregisters it and turns the flag back on.
 * Each refresh notification rebuilds the rows, but only while no rows exist, so mMessageLabels is
 * the shared state that gates rebuilding. Accepting hides the list behind a wait container until
 * the manager calls back, then clears the rows and registers again.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class tMessageCenter : MonoBehaviour, iRequestNotify {

	/// <summary>
	/// Upper bound on rows built per refresh; any further requests are not shown.
	/// </summary>
	private const int cMaxEntries = 10;

	[SerializeField]
	UIDraggablePanel mDragPanel;

	[SerializeField]
	UIGrid mGrid;

	[SerializeField]
	tToggleGroup mButtonGroup;

	[SerializeField]
	GameObject mPrefabMessage;

	[SerializeField]
	GameObject mContainerActiveOnMessages;

	[SerializeField]
	GameObject mContainerActiveOnNoMessages;

	[SerializeField]
	GameObject mContainerWait;

    /// <summary>
    /// Labels currently shown, or null when none exist; null is what lets the next refresh rebuild
    /// the grid.
    /// </summary>
    tMessageLabel[] mMessageLabels = null;

    void iRequestNotify.fOnRequestAppLaunch()
    {
        // NA
    }

    void iRequestNotify.fOnRequestRemoved(string requestId)
    {
        // NA 
    }

    void iRequestNotify.fOnRequestsRefreshed(System.Collections.Generic.IEnumerable<iRequest> requests)
    {
        // do not update while we are showing messages
        if (mMessageLabels != null)
        {
            return;
        }

        fOnRequestsRefreshed(requests);
        // Tests every request, not just the first ten, so the has-messages view is shown whenever
        // the list is non-empty.
        fActivateOnMessages(requests.Any());
    }

	void Start()
	{
        // Refresh stays off for as long as this menu exists; OnDestroy sets it back to true.
        tGame.Instance.RequestManager.AllowRefresh = false;        
        tGame.Instance.RequestManager.fNotifyAdd(this);
	}

	void Update()
	{
        if (mMessageLabels == null)
        {
            return;
        }

        // Ends up holding the first unchecked label found, or null when every label is checked.
        tMessageLabel checkedMessage = null;

        foreach (tMessageLabel messageLabel in mMessageLabels)
        {
            if (!messageLabel.Checked)
            {
                checkedMessage = messageLabel;
                break;
            }
        }

        // If any row is unchecked the group shows its first button, otherwise its second; e.g. two
        // rows with one checked show the first.
        if (checkedMessage != null)
        {
            mButtonGroup.fShowFirst();
        }
        else
        {
            mButtonGroup.fShowSecond();
        }
	}

	void OnDestroy()
	{
        // Read once so that unregistering and re-allowing refresh are both skipped when the game
        // instance is gone, while the rows are destroyed either way.
        tGame gameInstance = tGame.Instance;

        if (gameInstance != null)
        {
            gameInstance.RequestManager.fNotifyRemove(this);
        }

        fDestroy();

        if (gameInstance != null)
        {
            gameInstance.RequestManager.AllowRefresh = true;
        }
	}

	private void fActivateOnMessages(bool hasMessages)
	{
		mContainerActiveOnMessages.SetActive(hasMessages);
		mContainerActiveOnNoMessages.SetActive(!hasMessages);
	}

	private void fAccept()
	{
        if (mMessageLabels == null)
        {
            return;
        }

        // Only rows that are checked and hold a request are accepted; if none qualify, nothing
        // changes and the list stays visible.
        List<iRequest> requestsToAccept = new List<iRequest>();

        foreach (tMessageLabel messageLabel in mMessageLabels)
        {
            if (messageLabel.fCanAccept())
            {
                requestsToAccept.Add(messageLabel.Request);
            }
        }

        if (requestsToAccept.Count == 0)
        {
            return;
        }

		// Hides the list and both message containers while the accept is pending;
		// fRequestsDeletedHandler brings the list back.
		mContainerWait.SetActive(true);
		mDragPanel.gameObject.SetActive(false);
		fActivateOnMessages(false);

		tGame.Instance.RequestManager.fRequestsAccept(requestsToAccept, fRequestsDeletedHandler);
	}

	/// <summary>
	/// Callback from the accept call; the deleted list is not read. Clearing the rows sets
	/// mMessageLabels to null so a later refresh can rebuild, and removing before adding avoids
	/// registering this menu twice.
	/// </summary>
	private void fRequestsDeletedHandler(List<iRequest> requestsDeleted)
	{
		fDestroy();

		tGame.Instance.RequestManager.fNotifyRemove(this);

		mDragPanel.gameObject.SetActive(true);
		tGame.Instance.RequestManager.fNotifyAdd(this);
		mContainerWait.SetActive(false);
	}

	private void fCheckAll()
	{
        if (mMessageLabels == null)
        {
            return;
        }

        foreach (tMessageLabel messageLabel in mMessageLabels)
        {
            messageLabel.fSetChecked(true);
        }

		mButtonGroup.fToggle();
	}

	private void fUncheckAll()
	{
        if (mMessageLabels == null)
        {
            return;
        }

        foreach (tMessageLabel messageLabel in mMessageLabels)
        {
            messageLabel.fSetChecked(false);
        }

        mButtonGroup.fToggle();
	}

    private void fDestroy()
    {
        if (mMessageLabels == null)
        {
            return;
        }

        foreach (tMessageLabel messageLabel in mMessageLabels)
        {
            fDestroyMessageLabel(messageLabel);
        }

        mMessageLabels = null;
    }

    private void fDestroyMessageLabel(tMessageLabel messageLabel)
    {
        // Detaching first takes the row out of the grid at once, since Destroy only takes effect
        // at the end of the frame; otherwise a rebuild in the same frame would find the old rows.
        messageLabel.transform.parent = null;
        GameObject.Destroy(messageLabel.gameObject);
    }

    private void fRepositionPanels()
    {
        mGrid.Reposition();
        mDragPanel.ResetPosition();
    }

    private void fOnRequestsRefreshed(IEnumerable<iRequest> requests)
    {
        fDestroy();

        if (!requests.Any())
        {
            return;
        }

        // Counts rows built; with 15 requests the loop breaks after the tenth, so 10 rows are
        // made.
        int maxLoopCount = 0;

        foreach (iRequest request in requests)
        {
            GameObject instance = NGUITools.AddChild(mGrid.gameObject, mPrefabMessage);

            tMessageLabel messageLabel = instance.GetComponent<tMessageLabel>();

            messageLabel.fSetRequest(request);

            if (++maxLoopCount >= cMaxEntries)
            {
                break;
            }
        }

        // Reads the rows back from the hierarchy; old rows were unparented by fDestroy, so only
        // the new ones are found.
        mMessageLabels = GetComponentsInChildren<tMessageLabel>();

        // Lays out the new rows, then resets the scroll position of the drag panel.
        fRepositionPanels();
    }
}
