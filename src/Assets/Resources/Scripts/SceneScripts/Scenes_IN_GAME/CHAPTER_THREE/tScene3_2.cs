/*
 * Runs a lever puzzle level. Entering the start trigger plays challenge music and ends cinematic
 * mode 4 s later. The first lever pull opens both gates and plays a sting. If the King power-up
 * activates before any pull, a backup trigger is enabled that opens the gates through the same
 * handler.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("SceneScripts/Act 3/tScene3_2")]
public class tScene3_2 : tSceneScript
{
    // public variables...
    public tLevelTrigger triggerStart;
	public tLevelTrigger KingTrapPreventionTrigger;
	
	public tLeverController GateLever;
	
	public tGate Gate01;
	public tGate Gate02;
		
	public AudioSource MusicPrinceChallenge;
	public AudioSource MusicStingPuzzle;
	
	public tPowerUpSpawner LockedKing;
    
    // private variables...
    private bool mLeverPulled;
	
	protected override void Start()
    {
        base.Start();
        
        triggerStart.OnTriggerEntered += fOnTriggerEntered;
        triggerExit.OnTriggerEntered += fOnTriggerEntered;
		// The backup trigger shares the lever handler, so entering it acts as a pull.
		KingTrapPreventionTrigger.OnTriggerEntered += fOnLeverPulled;
		
		GateLever.OnLeverPull += fOnLeverPulled;
		LockedKing.OnPowerUpActivated += fKingTrapPrevention;
		
		// Turned on here and turned off by fTriggerStart.
		fSetCinematicModeEnabled( true );
    }

    private void fOnTriggerEntered(object sender, System.EventArgs e)
    {
        tLevelTrigger trigger = sender as tLevelTrigger;
		
        if(trigger == triggerStart)
        {
            StartCoroutine( fTriggerStart() );
        }
		else if(trigger == triggerExit)
        {
            StartCoroutine( fTriggerExit() );
        }
    }
	
	private void fOnLeverPulled(object sender, System.EventArgs e)
	{
		if(!mLeverPulled)
		{
			Gate01.fOpen();
			Gate02.fOpen();
			
			MusicStingPuzzle.Play();
			
			mLeverPulled = true;
		}
	}
	
	/// <summary>
	/// Has no effect once the lever has been pulled.
	/// </summary>
	private void fKingTrapPrevention(object sender, System.EventArgs e)
	{		
		if(!mLeverPulled)	
		{
			KingTrapPreventionTrigger.gameObject.SetActive(true);
		}
	}
	
    
    private IEnumerator fTriggerStart()
    {
		MusicPrinceChallenge.Play();
        yield return new WaitForSeconds(4f);
        fSetCinematicModeEnabled( false );
    }
}
