/*
 * Shows up to three UISlider markers for the stars in a level. Start hides them, and
 * fEnableStarFinder finds every tDistanceStarLogic, asks each to report its position, then shows
 * the sliders. Each fSetStarPosition call fills the next free slider in order and records which
 * star owns it, so fDisableStarGUI can later fade out that star's slider.
 */
using UnityEngine;

public class tStarFinderController : MonoBehaviour {
    [SerializeField] private UISlider mStar1Slider;
    [SerializeField] private UISlider mStar2Slider;
    [SerializeField] private UISlider mStar3Slider;
	
	private tDistanceStarLogic[] mStars;
	private int mStarsSet = 0;
	
	//This is needed here so that we can disable a specific star's GUI. It is simpler to set up this way.
	private tStar mStar1SliderID;
	private tStar mStar2SliderID;
	private tStar mStar3SliderID;
    
    private bool StarFinderInitialized = false;
    
    protected void Start()
    {
        fSetStarsEnabled(false);
    }
	
	public void fEnableStarFinder()
	{
		mStars = FindObjectsOfType(typeof(tDistanceStarLogic)) as tDistanceStarLogic[];
		
		foreach (tDistanceStarLogic star in mStars)
            star.fReportStarPosition();
        
        fSetStarsEnabled(true);
	}
    
    private void fSetStarsEnabled(bool enable)
    {
        mStar1Slider.gameObject.SetActive(enable);
        mStar2Slider.gameObject.SetActive(enable);
        mStar3Slider.gameObject.SetActive(enable);
    }
	
	public void fSetStarPosition(float starPosition, tStar StarID)
	{
		StarFinderInitialized = true;
		
		switch(mStarsSet)
		{
			case 0:
				fSetStarPosition(mStar1Slider, starPosition);
				mStar1SliderID = StarID;
				break;
			case 1:
				fSetStarPosition(mStar2Slider, starPosition);
				mStar2SliderID = StarID;
				break;
			case 2: 
				fSetStarPosition(mStar3Slider, starPosition);
				mStar3SliderID = StarID;
				break;
			default:
				Debug.LogError("Number of Stars exceeds 3, please remove some stars from the current level");
				break;
		}		
		
		// Counts every call, including those past the third, which only log an error. For example,
		// the fourth call hits default and mStarsSet becomes 4.
		mStarsSet += 1;
	}
	
	public void fDisableStarGUI (tStar.Star starNumber)
	{
		if(StarFinderInitialized)
		{
			// Only runs once at least one position has been reported. A star number that matches
			// none of the three recorded IDs is ignored.
			if(starNumber == mStar1SliderID.fGetStarNumber())
			{
				// Setting alpha to zero hides the slider visually but leaves its object active.
				mStar1Slider.gameObject.GetComponent<UIPanel>().alpha = 0;
			}
			else if(starNumber == mStar2SliderID.fGetStarNumber())
			{
				mStar2Slider.gameObject.GetComponent<UIPanel>().alpha = 0;
			}
			else if(starNumber == mStar3SliderID.fGetStarNumber())
			{
				mStar3Slider.gameObject.GetComponent<UIPanel>().alpha = 0;
			}
		}
	}
	
	private void fSetStarPosition(UISlider starToSet, float starPosition)
	{
		starToSet.sliderValue = starPosition;
	}
}
