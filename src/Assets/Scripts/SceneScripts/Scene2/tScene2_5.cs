/*
 * Runs the bell and bat room. Start routes the start, two bat and exit triggers to one dispatcher
 * and hooks the bell chain only if one is assigned. The start trigger starts challenge music after
 * 1 s. Each bat trigger enables its own spawner, and grabbing the chain plays the bell sound.
 */
using System;
using System.Collections;
using UnityEngine;
[UnityEngine.AddComponentMenu("SceneScripts/Act 2/tScene2_5")]
public class tScene2_5 : tSceneScript
{
    public tLevelTrigger triggerStart;
    public tLevelTrigger triggerBatsA;
    public tLevelTrigger triggerBatsB;

    public tChainController chainBell;
    public AudioClip clipBell;

    public AudioSource musicPrinceChallenge;

    public tSlimeBatSpawner spawnerBatsA;
    public tSlimeBatSpawner spawnerBatsB;

    protected override void Start()
    {
        base.Start();

        triggerStart.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);
        triggerBatsA.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);
        triggerBatsB.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);
        triggerExit.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);

        // chainBell may be left unassigned; the room then has no bell sound.
        if (chainBell != null)
        {
            chainBell.OnGrabbed += new EventHandler<EventArgs>(fOnChainBellGrabbed);
        }
    }

    private void fOnTriggerEntered(object sender, EventArgs e)
    {
        tLevelTrigger triggerObj = sender as tLevelTrigger;

        if (triggerObj == triggerStart)
        {
            StartCoroutine(fTriggerStart());
        }
        else if (triggerObj == triggerBatsA)
        {
            fTriggerBatsA();
        }
        else if (triggerObj == triggerBatsB)
        {
            fTriggerBatsB();
        }
        else if (triggerObj == triggerExit)
        {
            StartCoroutine(fTriggerExit());
        }
    }

    private void fOnChainBellGrabbed(object sender, EventArgs e)
    {
        // The clip plays at the current camera position at volume 0.25, so its loudness does not
        // depend on where the bell is.
        AudioSource.PlayClipAtPoint(clipBell, tGame.Instance.CameraLogic.fGetCurrentCamera().transform.position, 0.25f);
    }

    private IEnumerator fTriggerStart()
    {
        yield return new WaitForSeconds(1.0f);

        musicPrinceChallenge.Play();
    }

    private void fTriggerBatsA()
    {
        // The spawner is enabled on every entry, and nothing in this class turns it off again.
        spawnerBatsA.fEnable(true);
    }

    private void fTriggerBatsB()
    {
        spawnerBatsB.fEnable(true);
    }
}
