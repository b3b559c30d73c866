/*
 * Runs the coin countdown display. fAddTime adds time and shows the icon and timer, and Update
 * counts down, plays the warning clip at rounded 3, 2 and 1 and the failure clip at 0. When time
 * runs out, it replaces each tZCoin in the scene with its faded version. Below mZCoinWarningTime
 * the icon pulses between grey and white. fAllCoinsCollected stops the timer and hides the display
 * without touching the coins.
 */
using UnityEngine;

public class tZCoinIndicator : MonoBehaviour
{    
	[SerializeField]
	private float mZCoinTime = 15.0f;
	[SerializeField]
	private float mZCoinWarningTime = 3.0f;
	[SerializeField]
	private UISprite mZCoinIcon = null;    
	[SerializeField]
	private UILabel mZCoinTimer = null;
	[SerializeField]
	private AudioClip mTimerWarning = null;
	[SerializeField]
	private AudioClip mFailure = null;

    private bool mZCoinTimerRunning = false;
    /// <summary>
    /// Each flag lets its sound play only on the first frame the rounded time reaches that value.
    /// </summary>
    private bool mWarning1 = false;
    private bool mWarning2 = false;
    private bool mWarning3 = false;
    private bool mWarning4 = false;
    private float mZCoinCurrentTime;

    private bool mFlashZCoinIcon = true;
    private float mZCoinWarningColorValue = 0.38f;
    private float mZCoinCurrentWarningColorValue = 1.0f;
    private float mFlashValueChange = 0.025f;

    void Start()
    {
        fSetTimerVisible( false );
        // The warning clip is loaded here; reaching 0 swaps it for the failure clip.
        gameObject.audio.clip = mTimerWarning;
    }
	
	void Update() 
	{
        if( mZCoinTimerRunning )
        {
            if( mZCoinCurrentTime > 0.0f )
            {
                mZCoinCurrentTime -= Time.deltaTime;
                // The label shows the rounded time, so 2.6 shows "3" and 2.4 shows "2".
                mZCoinTimer.text = Mathf.Round(mZCoinCurrentTime).ToString();

                if( Mathf.Round(mZCoinCurrentTime) == 3 && !mWarning1) 
                {
                    mWarning1 = true;
                    gameObject.audio.Play();
                }

                if( Mathf.Round(mZCoinCurrentTime) == 2 && !mWarning2)
                {
                    mWarning2 = true;
                    gameObject.audio.Play();
                }

                if( Mathf.Round(mZCoinCurrentTime) == 1 && !mWarning3)
                {
                    mWarning3 = true;
                    gameObject.audio.Play();
                }

                if( Mathf.Round(mZCoinCurrentTime) == 0 && !mWarning4)
                {
                    mWarning4 = true;

                    gameObject.audio.Stop();
                    gameObject.audio.clip = mFailure;
                    gameObject.audio.Play();
                }

            }
            else
            {
                fDestroyZCoins();
            }

            fPowerUpDepletedWarningCheck();
        }
	}

    public void fSetTimerVisible( bool enable )
    {
        mZCoinIcon.gameObject.SetActive( enable );
        mZCoinTimer.gameObject.SetActive( enable );
    }

    public void fAllCoinsCollected()
    {
        mZCoinTimerRunning = false;
        fSetTimerVisible( false );
    }

    public void fAddTime()
    {
		// Time accumulates on top of whatever remains rather than restarting the countdown.
		mZCoinCurrentTime += mZCoinTime * tGame.Instance.Prince.StatEzTime;
        if( mZCoinTimerRunning == false )
        {
            mZCoinTimerRunning = true;
            fSetTimerVisible( true );
        }
    }

    private void fPowerUpDepletedWarningCheck()
    {
        if( mZCoinCurrentTime < mZCoinWarningTime )
        {   
            if( mFlashZCoinIcon )
            {
                // The icon's RGB steps 0.025 per frame from 1 down to about 0.38 and back, roughly
                // 25 frames each way, so the pulse speed depends on the frame rate.
                if( mZCoinCurrentWarningColorValue > mZCoinWarningColorValue )
                {
                    mZCoinCurrentWarningColorValue -= mFlashValueChange;
                }
                else
                {
                    mFlashZCoinIcon = false;
                }
            }
            else
            {
                if( mZCoinCurrentWarningColorValue < 1.0f )
                {
                    mZCoinCurrentWarningColorValue += mFlashValueChange;
                }
                else
                {
                    mFlashZCoinIcon = true;
                }
            }
            mZCoinIcon.color = new Color( mZCoinCurrentWarningColorValue, mZCoinCurrentWarningColorValue, mZCoinCurrentWarningColorValue, 1.0f );
        }
    }

    private void fDestroyZCoins()
    {
        // Each coin is swapped for its mFadedZCoin prefab at the same position and then destroyed.
        tZCoin[] zCoinArray = GameObject.FindObjectsOfType( typeof( tZCoin ) ) as tZCoin[];
        foreach( tZCoin zCoin in zCoinArray )
        {
            GameObject.Instantiate( zCoin.mFadedZCoin, zCoin.transform.position, Quaternion.Euler( 0.0f, 0.0f, 0.0f ) );            
            GameObject.Destroy( zCoin.transform.gameObject );
        }
        mZCoinTimerRunning = false;
        fSetTimerVisible( false );
    }
}
