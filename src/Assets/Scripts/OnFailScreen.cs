/*
 * Plays the assigned clip once on Start if both the source and the clip are set, then handles a
 * restart. A player who is out of magic gets the lives purchase menu; otherwise the menu framework
 * is sent "EnableTransitionMenu" with this object. TransitionMenuEnabled then restarts the scene,
 * and fPurchaseLivesComplete joins that same path after a purchase.
 */
using UnityEngine;

public class tOnFailScreen : MonoBehaviour 
{
	[SerializeField]
	private AudioSource mLevelCompleteAudioSource;

	[SerializeField]
	private AudioClip mLevelCompleteAudioClip;

	protected void Start()
	{
		if (mLevelCompleteAudioSource && mLevelCompleteAudioClip)
		{
			mLevelCompleteAudioSource.clip = mLevelCompleteAudioClip;
			mLevelCompleteAudioSource.Play();
		}
	}

    private void fCheckRestartLevel()
    {
        if(tGame.Instance.Player.PlayerState.OutOfMagic)
        {
            tGame.Instance.MenuFramework.fShowMiniLivesPurchaseMenu(gameObject, eMiniLivesMode.Play, true);
        }
        else
        {
            //Inform when done
            tGame.Instance.MenuFramework.SendMessage("EnableTransitionMenu", gameObject);
        }
    }

    protected void TransitionMenuEnabled()
    {
        tGame.Instance.fRestartScene();
    }

    public void fPurchaseLivesComplete()
    {
        //Inform when done
        tGame.Instance.MenuFramework.SendMessage("EnableTransitionMenu", gameObject);
    }
}
