/*
 * Runs a level that challenges the player to use the King ability. Start wires the trigger
 * volumes, shows a challenge tip after one second, and subscribes to StarterKing so that
 * activating it shows the king instructions. Each of two jump-tutorial volumes can show the shared
 * JumpInstructions panel once, and only while the prince is grabbing. Any of five dismiss volumes
 * hides the panel a frame later. The start volume starts the challenge music three seconds after
 * entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

[AddComponentMenu("SceneScripts/Act 1/tScene1_9")]
public class tScene1_9 : tSceneScript
{
	// Player trigger volumes
	public 	tLevelTrigger triggerStart;
    public 	tLevelTrigger triggerJumpTutorial01;
    public 	tLevelTrigger triggerJumpTutorial02;
    public 	tLevelTrigger triggerJumpTutorialDismiss01;
    public 	tLevelTrigger triggerJumpTutorialDismiss02;
    public 	tLevelTrigger triggerJumpTutorialDismiss03;
    public 	tLevelTrigger triggerJumpTutorialDismiss04;
    public 	tLevelTrigger triggerJumpTutorialDismiss05;
	
	// Tutorial instructions
	public  GameObject 		JumpInstructions;
	public  GameObject 		KingInstructions01;
	
	public tPowerUpSpawner StarterKing;
	
	// Music
	public AudioSource 	MusicPrinceChallenge;
	
	// Misc.
    private bool JumpTutorialShown01 = false;
	private bool JumpTutorialShown02 = false;
	
	//-----------------------------------------
	
	protected override void Start()
	{
		base.Start();
		
		// Prince should start without a sword.
		DemoInGameGUI.princeHasSword = false;
		
        triggerStart.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);
        triggerExit.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);
        triggerJumpTutorial01.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);
        triggerJumpTutorial02.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);
        // All five dismiss volumes call the same handler, and entering any of them hides the panel
        // whether or not it is showing.
        triggerJumpTutorialDismiss01.OnTriggerEntered += new EventHandler<EventArgs>(fDismissJumpInstructions01);
        triggerJumpTutorialDismiss02.OnTriggerEntered += new EventHandler<EventArgs>(fDismissJumpInstructions01);
        triggerJumpTutorialDismiss03.OnTriggerEntered += new EventHandler<EventArgs>(fDismissJumpInstructions01);
        triggerJumpTutorialDismiss04.OnTriggerEntered += new EventHandler<EventArgs>(fDismissJumpInstructions01);
        triggerJumpTutorialDismiss05.OnTriggerEntered += new EventHandler<EventArgs>(fDismissJumpInstructions01);

        // Activating the starter king power-up shows the king instructions panel.
        StarterKing.OnPowerUpActivated += new EventHandler<EventArgs>(fLoadKingInstructions);
		
        StartCoroutine(fkingtutorial());
	}
	
	
    void fOnTriggerEntered(System.Object sender, EventArgs e)
    {
        tLevelTrigger trigger = sender as tLevelTrigger;

        if (trigger == triggerStart)
        {
            StartCoroutine(fTriggerStart());
        }
        else if (trigger == triggerExit)
        {
            StartCoroutine(fTriggerExit());
        }
        else if (trigger == triggerJumpTutorial01)
        {
            // Grabbing is checked only on entry. Entering while not grabbing leaves
            // JumpTutorialShown01 false, so a later entry can still show the panel.
            if (tGame.Instance.Prince.IsGrabbing == true)
            {
                if (JumpTutorialShown01 == false)
                {
                    JumpTutorialShown01 = true;
                    JumpInstructions.SetActive(true);
                }
            }
        }
        else if (trigger == triggerJumpTutorial02)
        {
            // Same rule as the first volume, tracked separately by JumpTutorialShown02.
            if (tGame.Instance.Prince.IsGrabbing == true)
            {
                if (JumpTutorialShown02 == false)
                {
                    JumpTutorialShown02 = true;
                    JumpInstructions.SetActive(true);
                }
                
            }
        }
    }
	
    void fDismissJumpInstructions01(System.Object sender, EventArgs e)
    {
			StartCoroutine(fDismissJumpInstructions02());
	}

	void fLoadKingInstructions(System.Object sender, EventArgs e)
	{
		KingInstructions01.SetActive(true);
	}
	
    private IEnumerator fDismissJumpInstructions02()
    {
		yield return null;
		
		JumpInstructions.SetActive(false);
	}
	
	
	private IEnumerator fTriggerStart()
    {
        // The two waits add up to three seconds before the challenge music starts.
        yield return new WaitForSeconds(1f);

		yield return new WaitForSeconds(2f);
		
		MusicPrinceChallenge.Play();
    }
    
	private IEnumerator fkingtutorial() 
	{
        // Called from Start, so this tip appears one second after load whether or not any trigger
        // is entered.
        yield return new WaitForSeconds(1f);
        // King ability Challenge
		tGame.Instance.MenuFramework.TutorialController.fShowTutorial("MiniTutorialKingChallenge", true);			
	}
}
