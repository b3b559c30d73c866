using UnityEngine;


//a button component to tell the menu to change
//requires a collider on the object
//drop on a NGUI button sprite to change to the menu specified
public class tButtonMenuChange : MonoBehaviour
{
    #region Unity Inspector Variables
    public tMenuFramework menuFramework; //a reference to the menu framework object
    public eMenuID nextMenuID; //the next menu to change to
    public bool enablePopupMenu;
    public bool mDisablePopupMenu;
    public bool disableWhenPressed; //disable the collider on the object when pressed
    public bool enableInterfaceButtons; //toggle the interface buttons on
    public bool disableInterfaceButtons; //toggle the interface buttons off
    public bool waitForTween;		   //if UI tweens are present - wait until they are finished
    public bool toggleInterface; //toggle the in level HUD graphics
    public bool toggleInterfaceAfterLevelLoad; //toggle the in level HUD graphics after the loading screen
    public bool disableHUDAfterTransition;
    #endregion
    private GameObject mTargetTween; //Target to look for UITweens on
    private TweenPosition[] mPositionTweeners; //TweenPosition Components
    private TweenScale[] mScaleTweeners; //TweenScale components
    private float mTargetTweenDuration; //The time the UITween will take to complete
    private bool mBeginWaitToChange; //Begin waiting to change
    private float mWaitStart; //When the wait for the UITween began

    #region Unity Inspector Functions
    public void OnClick()
    {
        // Pause is only allowed while the scene is playing; with no scene loaded the change goes
        // ahead.
        if (nextMenuID == eMenuID.Pause && tGame.Instance.Scene != null &&
            tGame.Instance.Scene.SceneScriptState != eSceneScriptState.Playing)
        {
            return;
        }

        if (enableInterfaceButtons)
            menuFramework.fEnableButtons(true);

        // If both flags are set, the buttons end up disabled because this runs second.
        if (disableInterfaceButtons)
            menuFramework.fEnableButtons(false);

        if (toggleInterface)
        {
            menuFramework.fSetInterfaceEnabled(false);
        }
		
        // Turning off the collider stops further clicks from starting another change while the
        // tween wait is pending.
        if (disableWhenPressed)
            gameObject.collider.enabled = false;

        if (!waitForTween)
        {
            fBeginMenuChange();
        }
        else if (gameObject.GetComponent("UIButtonTween"))
        {
            //Get Tween Components
            mTargetTween = gameObject.GetComponent<UIButtonTween>().tweenTarget.gameObject;
            mPositionTweeners = mTargetTween.GetComponents<TweenPosition>();
            mScaleTweeners = mTargetTween.GetComponents<TweenScale>();
            //Set Tween Timer
            mWaitStart = Time.realtimeSinceStartup;
            foreach (TweenPosition pt in mPositionTweeners)
            {
                if (pt.tweenGroup == gameObject.GetComponent<UIButtonTween>().tweenGroup)
                {
                    fSetTweenDuration(pt.duration);
                }
            }
            foreach (TweenScale st in mScaleTweeners)
            {
                if (st.tweenGroup == gameObject.GetComponent<UIButtonTween>().tweenGroup)
                {
                    fSetTweenDuration(st.duration);
                }
            }

            // The flag is only set by fSetTweenDuration, so it is still false here when no tween
            // shares the button's tween group.
            if (!mBeginWaitToChange)
            {
                //No UITween components were found that match what we're looking for. Go to whatever menu.
                Debug.LogWarning("No TweenPosition found on " + mTargetTween.name + " that matches the tween group of " + gameObject.name + "'s UIButtonTween Component! Menu change will not be delayed.");
                fBeginMenuChange();
            }
        }
        else
        {
            Debug.LogWarning("Wait for Tween was set on " + gameObject.name + " but no UIButton Tween exitst.");
            fBeginMenuChange();
        }
    }

    public void TransitionComplete()
    {
        if (disableHUDAfterTransition)
        {
            menuFramework.fSetHudEnabled(false);
        }
    }
    #endregion
    #region Unity Interface Callbacks
    void Start()
    {
        // Requires an object tagged MenuFramework in the scene when no reference is set in the
        // inspector.
        if (menuFramework == null)
        {
            //Find a reference to the MenuFramework
            menuFramework = GameObject.FindGameObjectWithTag("MenuFramework").GetComponent<tMenuFramework>();
        }
    }

    void Update()
    {
        //Begin countdown to change menus when we're supposed to wait for a UITween from a UIButtonTween component.
        if (mBeginWaitToChange)
        {
            // Real time is used so the wait still runs out when Time.timeScale is zero, as while
            // paused.
            if (Time.realtimeSinceStartup >= mWaitStart + mTargetTweenDuration)
            {
                mBeginWaitToChange = false;
                // Resetting to zero lets the next click's longest-duration search start fresh.
                mTargetTweenDuration = 0;
                fBeginMenuChange();
            }
        }
    }
    #endregion
    #region My Functions
    //Set the Tween Duration
    private void fSetTweenDuration(float mSetTime)
    {
        // Keeps the longest matching tween, so a 0.3s position tween and a 0.5s scale tween in the
        // same group give a 0.5s wait.
        if (mSetTime > mTargetTweenDuration)
        {
            mTargetTweenDuration = mSetTime;
        }
        mBeginWaitToChange = true;
    }

    //Called when a menu change is about to occur
    private void fBeginMenuChange()
    {
        if (enablePopupMenu)
            menuFramework.ChangePopupMenu(nextMenuID);
        else
            menuFramework.ChangeTo(nextMenuID);
        // This runs after the change above, so a popup can be opened and then closed in one click.
        if(mDisablePopupMenu)
            menuFramework.PopupClose();
    }
	#endregion
}
