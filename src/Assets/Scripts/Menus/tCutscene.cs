using System.Collections.Generic;
using UnityEngine;

//class used to transition between tutorial cutscenes
public class tCutscene : tTutorialElement
{
    [SerializeField]private UIPanel mForegroundCover; //the overlay to fade in and out when transitioning

    private List<UIPanel> mPanels; //list of all other children panels to be faded out as well
	
    private tTutorialController mTutorialController;
    private bool mFinished;
    private string mTutorialName;

    //return true when the cutscene is done
    public override bool Finished
    {
        get { return mFinished; }
    }

    //fade out asset based on opacity param 0.0 the asset is fully opaque 1.0 the asset is fully transparent
    public override void fFadeOut(float opacity)
    {
        mForegroundCover.GetComponent<TweenAlpha>().enabled = false; //turn off any alpha tweens

        if (opacity >= 0.5f) //animation about half done, show foreground, hide background
        {
            //lerp the alpha for smooth transition
            float newValue = Mathf.Lerp(1.0f, 0.0f, (opacity - 0.5f) / 0.5f);
            if (newValue >= mForegroundCover.alpha) //only update if alpha is increasing
            {
                mForegroundCover.alpha = newValue;
            }
        }
        else //animation hasnt started, show background hide foreground
        {
            foreach (UIPanel panel in mPanels)
            {
                panel.alpha = 0.0f;
            }
            mForegroundCover.alpha = opacity / 0.5f;
        }
    }

    //set the transition to be finished
    public override void fSkip()
    {
        mFinished = true;
        mTutorialController.fCloseTutorial(true);
        tAnalytics.fFireEvent(tAnalytics.eEventType.Tutorial, new tAnalytics.tStep(mTutorialName + ".Skip"), new tAnalytics.tLevel(tGame.Instance.CurrentSceneStats));
    }

    public void fComplete()
    {
        mFinished = true;
        mTutorialController.fCloseTutorial(false);
        tAnalytics.fFireEvent(tAnalytics.eEventType.Tutorial, new tAnalytics.tStep(mTutorialName), new tAnalytics.tLevel(tGame.Instance.CurrentSceneStats));
    }

    public override void fSetTutorialData(string tutorialName)
    {
        mTutorialName = tutorialName;
    }

    //get references
	protected void Start ()
	{
        mTutorialController = FindObjectOfType(typeof(tTutorialController)) as tTutorialController;
		
        UIPanel[] panels = GetComponentsInChildren<UIPanel>();
        mPanels = new List<UIPanel>(panels);
        mPanels.Remove(mForegroundCover);
	}	
}
