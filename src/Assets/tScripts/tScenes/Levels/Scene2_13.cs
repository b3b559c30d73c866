/*
 * Routes the exit and fail triggers to the base routines and opens one of two gates depending on
 * which lever was pulled; the exit lever also turns on the ExitLight tween.
 */
using UnityEngine;

[AddComponentMenu("SceneScripts/Act 2/tScene2_13")]
public class tScene2_13 : tSceneScript
{

	public	tLevelTrigger					triggerFail;
	
	public	tLeverController					ExitLever;
	
	public	tLeverController				StarLever;
		
	public	tGate								StarGate;
	
	public	tGate								ExitGate;
	
	public	TweenPosition				ExitLight;
	
	protected override void Start()
	{
		base.Start();
		
		//-------------------------------------------------------
		triggerExit.OnTriggerEntered += fOnTriggerEntered;
		triggerFail.OnTriggerEntered += fOnTriggerEntered;	
		
		ExitLever.OnLeverPull += fOnLeverPulled;
		StarLever.OnLeverPull += fOnLeverPulled;
		//-------------------------------------------------------
	}
	
	
	private	void fOnTriggerEntered(object sender,System.EventArgs e)
	{		
		tLevelTrigger vLevelTrigger = sender as tLevelTrigger;

        if(vLevelTrigger == triggerFail)
		{
   		     StartCoroutine(fTriggerFail());
		}
        else if(vLevelTrigger == triggerExit)
		{
   		    StartCoroutine(fTriggerExit());
		}
	
	}
	
	private	void fOnLeverPulled(object sender,System.EventArgs e)
	{
		// Both levers share this handler and are told apart by the sender.
		tLeverController vLeverController = sender as tLeverController;

		if(vLeverController == ExitLever)
		{            
			ExitGate.fOpen();
		    // Enabling the TweenPosition component starts its position tween.
		    ExitLight.enabled = true;
		}

		else if(vLeverController == StarLever)

        {            
			StarGate.fOpen();
        }

	}
}
