using UnityEngine;

public class tPowerUpIndicator : MonoBehaviour
{
    [SerializeField]
    private UISprite mPowerUpIcon;

    [SerializeField]
    private UILabel mPowerUpTimer;

    [SerializeField]
    private AudioClip mTimerWarning;

    private float mPowerUpTotalTime = 0.0f;
    private float mPowerUpCurrentTime = 0.0f;

    [SerializeField]
    //in seconds, as long as mPowerUpCurrentTime is larger than this value, the icon will remain white
    //when it is lower, it will flash
    private float mPowerUpWarningTime = 0.35f;

    //false means we are getting brighter visually, true means we are decreasing 
    private bool mFlashPowerUpIcon = true;

    //the lower this value, the darker the icon - we also wont let it go lower than about 0.4 anyway, so no complete darkness
    private float mPowerUpWarningColorValue = 0.38f;

    //will reach the subtract limit and start adding back
    private float mPowerUpCurrentWarningColorValue = 1f;

    //how much we subtract / add to the current color (only for the flash a little warning icon)
    private float mFlashValueChange = 0.025f;
    #region MonoBehaviour

    void Start()
    {
        fSetTimerVisible(false);
        gameObject.audio.clip = mTimerWarning;
    }

    void Update()
    {
        fPowerUpDepletedWarningCheck();
    }

    #endregion
    #region TimerAndIcon

    /// <summary>
    /// You need to call this with true at the beginning of the game
    /// </summary>
    /// <param name="enable"></param>
    public void fSetTimerVisible(bool enable)
    {
        mPowerUpIcon.gameObject.SetActive(enable);
        mPowerUpTimer.gameObject.SetActive(enable);
    }

    public void fResetTimer()
    {
        mPowerUpCurrentTime = mPowerUpTotalTime;
    }

    public void fSetTime(float timeLeft)
    {
        // The total only grows when the new time exceeds the current one, so a fresh or extended
        // power-up sets the length that fResetTimer later restores.
        if (timeLeft > mPowerUpCurrentTime) mPowerUpTotalTime = timeLeft;
        mPowerUpCurrentTime = timeLeft;
        // The label shows whole seconds. For example, 2.6 displays as "3".
        mPowerUpTimer.text = Mathf.Round(timeLeft).ToString();
    }

    public void fSetIcon(string newIcon)
    {
        mPowerUpIcon.spriteName = newIcon;
    }

    /// <summary>
    /// warning flash if you're about to lose a power up
    /// </summary>
    private void fPowerUpDepletedWarningCheck()
    {
        // This runs every frame, so the flash speed depends on frame rate. At 0.025 per frame,
        // going from 1 down past 0.38 takes 25 frames (about 0.375), then 25 more back to 1.
        if (mPowerUpCurrentTime < mPowerUpWarningTime)
        {
            //if we're counting down
            if (mFlashPowerUpIcon)
            {
                //still not to the max dark
                if (mPowerUpCurrentWarningColorValue > mPowerUpWarningColorValue)
                {
                    mPowerUpCurrentWarningColorValue -= mFlashValueChange;
                }
                else //we're at the max, start counting up
                {
                    mFlashPowerUpIcon = false;
                }
            }
            else //we're counting up
            {
                //until we get to full
                if (mPowerUpCurrentWarningColorValue < 1f)
                {
                    mPowerUpCurrentWarningColorValue += mFlashValueChange;
                }
                else //start counting down
                {
                    mFlashPowerUpIcon = true;
                }
            }

            // Equal RGB channels give a grey shade. Alpha stays at 1 so the icon never fades out.
            mPowerUpIcon.color = new Color(mPowerUpCurrentWarningColorValue, mPowerUpCurrentWarningColorValue, mPowerUpCurrentWarningColorValue, 1f);
        }
    }

    #endregion
}

public class tPowerUpLoader : MonoBehaviour
{
    public tPowerUp.PowerUp mPowerUp;
    private GameObject mSpawnedPowerUp;
    private string mPowerUpPath;
    private string mPowerUpToSpawn = string.Empty;

    void Awake()
    {
       // Awake runs before the first OnEnable, so the name is set before spawning. Changes to
       // mPowerUp after Awake are not picked up.
       mPowerUpToSpawn = mPowerUp.ToString();
    }

    void OnEnable()
    {
        // The enum name selects the prefab, which must exist under a Resources folder.
        mPowerUpPath = "Prefabs/PowerUp_" + mPowerUpToSpawn;
        mSpawnedPowerUp = (GameObject)Instantiate(Resources.Load(mPowerUpPath), gameObject.transform.position, Quaternion.identity);
        // Parent first, then reset local scale and position, so the spawn sits at the loader's
        // origin whatever the parent's scale.
        mSpawnedPowerUp.transform.parent = gameObject.transform;
        mSpawnedPowerUp.transform.localScale = new Vector3(1f,1f,1f);
        mSpawnedPowerUp.transform.localPosition = new Vector3(0f, 0f,0f);
    }

    void OnDisable()
    {
        // Each enable spawns a new instance, so disabling must remove the old one.
        Destroy(mSpawnedPowerUp);
    }
   
}
