/*
 * Wires two level triggers to one dispatcher. Entering triggerFail starts fTriggerFail, and
 * entering the inherited triggerExit starts fTriggerExit; any other sender is ignored.
 */
using System;
using UnityEngine;

[AddComponentMenu("SceneScripts/Act 1/tScene1_2_Secret")]
public class tScene1_2_Secret : tSceneScript
{	
	public tLevelTrigger 	triggerFail						= null;					// Standard level trigger.

	protected override void Start() {
		base.Start();

		triggerExit.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);
		triggerFail.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);

	}
	
	// triggerplanes
	private void fOnTriggerEntered(object sender,
	                               EventArgs e)
	{
		tLevelTrigger t = (sender) as tLevelTrigger;

		if (t == triggerFail) {
			StartCoroutine(fTriggerFail());
		}
		else if (t == triggerExit) {
			StartCoroutine(fTriggerExit());
		}
	}
}
