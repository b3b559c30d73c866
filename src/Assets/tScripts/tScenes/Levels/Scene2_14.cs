/*
 * Runs a level with four bat zones, each a trigger paired with a spawner. Entering a zone enables
 * its spawner. Leaving it disables the spawner and, after a one second grace period, destroys its
 * bats if the spawner is still off. Start also plays the slime theme and routes the start, intro,
 * fail and exit triggers to one handler, and the intro trigger shows a 5 second cinematic only
 * when the level was not reloaded. Bell and music fade routines drive audio pitch and volume over
 * time.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("SceneScripts/Act 2/tScene2_14")]
public class tScene2_14 : tSceneScript
{
	public	tLevelTrigger				triggerStart;
	public	tLevelTrigger				triggerIntro;
	public	tLevelTrigger				triggerInside;	
	public	tLevelTrigger				triggerOutside;	
	
	public	tLevelTrigger				triggerBats;
	public	tLevelTrigger				triggerBatsb;
	public	tLevelTrigger				triggerBatsX;
	public	tLevelTrigger				triggerBatsY;

	public	tLevelTrigger				triggerFail;
	
	public	tSlimeBatSpawner			spawnerBats;
	public	tSlimeBatSpawner			spawnerBatsb;
	public	tSlimeBatSpawner			spawnerBatsX;
	public	tSlimeBatSpawner			spawnerBatsY;
	
	public	Texture2D					headPlushkin;
	public	Texture2D					headKing;
	public	Texture2D					headQueen;
	
	public	AudioSource				audioBell1;
	public	AudioSource				audioBell2;
	public	tAmbientAudioTrigger		ambientAudio;
	public	AudioSource				musicSlimeTheme;
	
	/// <summary>
	/// Keeps fBellRoutine looping while true.
	/// </summary>
	private	bool						mPlayBells = true;
	
protected override void Start()
	{
		base.Start();
		
		triggerStart.OnTriggerEntered += fOnTriggerEntered;
		
		triggerIntro.OnTriggerEntered += fOnTriggerEntered;
		triggerFail.OnTriggerEntered += fOnTriggerEntered;
		triggerExit.OnTriggerEntered += fOnTriggerEntered;
		
		triggerBats.OnTriggerEntered += fBatTriggerEntered;
		triggerBats.OnTriggerExited += fBatTriggerExited;
		
		triggerBatsb.OnTriggerEntered += fBatTriggerbEntered;
		triggerBatsb.OnTriggerExited += fBatTriggerbExited;
		
		triggerBatsX.OnTriggerEntered += fBatTriggerXEntered;
		triggerBatsX.OnTriggerExited += fBatTriggerXExited;
		
		triggerBatsY.OnTriggerEntered += fBatTriggerYEntered;
		triggerBatsY.OnTriggerExited += fBatTriggerYExited;
		
		musicSlimeTheme.Play();
	}
	

	
	
	private	void fOnTriggerEntered(object sender,System.EventArgs e)
	{		
		tLevelTrigger vLevelTrigger = sender as tLevelTrigger;
		// The start check stands apart from the else-if chain, so a start entry also runs the
		// tests below, which compare against other fields.
		if(vLevelTrigger == triggerStart)
		{
			StartCoroutine(fTriggerStart());
		}
		if(vLevelTrigger == triggerIntro)
		{
			StartCoroutine(fTriggerIntro());
		}
		else if(vLevelTrigger == triggerFail)
		{
			StartCoroutine(fTriggerFail());
		}
		else if(vLevelTrigger == triggerExit)
		{
			StartCoroutine(fTriggerExit());
		}
		
	}
	
	private	void fBatTriggerEntered(object sender,System.EventArgs e)
	{
		// Checking first means re-entry while the spawner is already on does nothing.
		if(!spawnerBats.fIsEnabled())
		{
			spawnerBats.fEnable(true);
		}
		

        
	}
	
	private	void fBatTriggerExited(object sender,System.EventArgs e)
	{
		if(spawnerBats.fIsEnabled())
		{
			spawnerBats.fEnable(false);	
			// The bats are not removed yet; fDelayedBatExit decides after a delay.
			StartCoroutine(fDelayedBatExit(spawnerBats));
		}
        
	}
	
	
	private	void fBatTriggerbEntered(object sender,System.EventArgs e)
	{
		if(!spawnerBatsb.fIsEnabled())
		{
			spawnerBatsb.fEnable(true);
		}
        
	}
	
	private	void fBatTriggerbExited(object sender,System.EventArgs e)
	{
		if(spawnerBatsb.fIsEnabled())
		{
			spawnerBatsb.fEnable(false);
			StartCoroutine(fDelayedBatExit(spawnerBatsb));
		}
        
	}
	
	
	private	void fBatTriggerXEntered(object sender,System.EventArgs e)
	{
		if(!spawnerBatsX.fIsEnabled())
		{
			spawnerBatsX.fEnable(true);
		}
        
	}
	
	private	void fBatTriggerXExited(object sender,System.EventArgs e)
	{
		if(spawnerBatsX.fIsEnabled())
		{
			spawnerBatsX.fEnable(false);
			StartCoroutine(fDelayedBatExit(spawnerBatsX));
		}
        
	}
	
	
	private	void fBatTriggerYEntered(object sender,System.EventArgs e)
	{
		if(!spawnerBatsY.fIsEnabled())
		{
			spawnerBatsY.fEnable(true);
		}
        
	}
	
	private	void fBatTriggerYExited(object sender,System.EventArgs e)
	{
		if(spawnerBatsY.fIsEnabled())
		{
			spawnerBatsY.fEnable(false);
			StartCoroutine(fDelayedBatExit(spawnerBatsY));
		}
        
	}
	
	/// <summary>
	/// After one second, destroys the spawner's bats only if the spawner is still disabled. If the
	/// player re-entered the zone in the meantime, the enter handler turned it back on and the bats
	/// stay. The null test also covers a spawner destroyed during the wait, since destroyed Unity
	/// objects compare equal to null.
	/// </summary>
	private	IEnumerator fDelayedBatExit(tSlimeBatSpawner t)
	{
		yield return new WaitForSeconds(1);
		if(t != null)
		{
			if(!t.fIsEnabled())
			{
				t.fDestroyBats(true);
			}
		}
	}
	
	private	IEnumerator fTriggerStart()
	{
		yield return new WaitForSeconds(1);	
			
	}
	

	
	//	SYSTEM EVENTS
	private	IEnumerator fTriggerIntro()
	{
		
		tDemoGlobalGUI vDemoGobalGUI = fGetGlobalGUI();
		// The cinematic plays only on a fresh load; it is skipped on a reload or when there is no
		// global GUI.
		if(vDemoGobalGUI != null && !vDemoGobalGUI.mLevelReloaded)
		{
			fSetCinematicModeEnabled(true);
			yield return new WaitForSeconds(5);
			fSetCinematicModeEnabled(false);
		}
	}
		
	/// <summary>
	/// Alternates the two bells. Each bell that is idle gets a random pitch between 0.995 and 1.05
	/// before it plays, and the routine waits that bell's full clip length after it. One loop
	/// therefore takes both clip lengths plus one frame.
	/// </summary>
	private	IEnumerator fBellRoutine()
	{
		float minPitchDeviation = 0.995f;
        float maxPitchDeviation = 1.05f;
		
		while(mPlayBells)
		{
		if(!audioBell1.isPlaying)
		{
			audioBell1.pitch = Random.Range(minPitchDeviation, maxPitchDeviation);
			audioBell1.Play();
		}
			yield return new WaitForSeconds(audioBell1.clip.length);
		if(!audioBell2.isPlaying)
		{
			audioBell2.pitch = Random.Range(minPitchDeviation, maxPitchDeviation);
			audioBell2.Play();
		}
			yield return new WaitForSeconds(audioBell2.clip.length);
			yield return null;
		}

	}
	
	private	IEnumerator fFadeInSlimeTheme()
	{
		float minVolume = 0;
        float maxVolume = 0.25f;
		
		float lerp = 0;
		
		float startVolume = musicSlimeTheme.volume;
		
		// lerp grows by frame time, so the fade from the current volume to 0.25 takes about one
		// second.
		while(lerp < 1)
		{
			musicSlimeTheme.volume = Mathf.Lerp(startVolume,maxVolume,lerp);
			lerp+=Time.deltaTime;
			yield return null;
		}
	}
	
	private	IEnumerator fFadeOutSlimeTheme()
	{
		float minVolume = 0;
        float maxVolume = 0.25f;
		
		float lerp = 0;
		
		float startVolume = musicSlimeTheme.volume;
		
		while(lerp < 1)
		{
			// The same one second fade, here down to 0.
			musicSlimeTheme.volume = Mathf.Lerp(startVolume,minVolume,lerp);
			lerp+=Time.deltaTime;
			yield return null;
		}
	}
}
