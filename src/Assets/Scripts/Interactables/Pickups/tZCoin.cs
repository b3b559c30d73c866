/*
 * Handles a collectible coin. On pickup it plays its particles and a sound, hides itself, shows a
 * tutorial once per player, and destroys itself after the effects. At start it removes itself
 * unless the player's medals for the current level and the act's Level_15 meet the checks.
 */
using UnityEngine;
using nMessenger;

public class tZCoin : tPickUp {
	#region Public Members
	public GameObject mFadedZCoin;
	
	public GameObject mTutorialPrefab;
	#endregion
	
	[SerializeField]
	private AudioClip mPickupAllSound;
	
	#region Constructor
	public tZCoin()
	{
	}
	#endregion
	
	#region Public Interface
	public override void fOnPickUp() {
	    AudioClip sound = fGetPickupSound();
	    MeshRenderer mesh = fGetMesh();
	    ParticleSystem particle = fGetParticleSystem();
	
	    fStopAllParticles();
	    // The destroy delay starts at one second and grows to the longest child particle duration
	    // or clip length, so particles of 2.5 s and a clip of 1.2 s give 2.5 s.
	    float duration = 1.0f;

	    if (particle != null) {
	        ParticleSystem[] systems = particle.gameObject.GetComponentsInChildren<ParticleSystem>();
	        foreach (ParticleSystem p in systems) {
	            duration = Mathf.Max(duration, p.duration);
	            p.Play();
	        }
	    }

        // At four or more collected coins the collect-all clip replaces the normal sound; if it is
        // unassigned, no sound plays.
        if (tGame.Instance.Scene.fGetZCoinCollected() >= 4)
        {
            if (mPickupAllSound != null)
            {
                AudioSource.PlayClipAtPoint(mPickupAllSound, transform.position);
                if (mPickupAllSound.length > duration)
                {
                    duration = mPickupAllSound.length;
                }
            }
        }
        else if (sound != null)
        {
            AudioSource.PlayClipAtPoint(sound, transform.position);
            if (sound.length > duration)
            {
                duration = sound.length;
            }
        }
	    
	    // Disabling collider and renderer at once stops a second pickup and hides the coin while
	    // the delayed destroy waits.
	    GetComponent<Collider>().enabled = false;
	    mesh.GetComponent<Renderer>().enabled = false;
		
		// The player flag limits the tutorial to the first pickup; it spawns under the menu's
		// tutorial spawn point at unit scale and zero local position.
		if( !tGame.Instance.Player.fGetFlag( "FLAG_ZCOIN_TUTORIAL" ) )
		{
			tGame.Instance.Player.fSetFlag( "FLAG_ZCOIN_TUTORIAL", true );
			GameObject tutorial = GameObject.Instantiate(mTutorialPrefab, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity) as GameObject;
			
			Transform zcoinPanel = tGame.Instance.MenuFramework.gameObject.transform.FindChild("Panel (Tutorial)");
			tutorial.transform.parent = zcoinPanel.FindChild("Tutorial (SpawnPoint)").transform;
			
			tutorial.transform.localScale = new Vector3(1f, 1f, 1f);
			tutorial.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			tGame.Instance.MenuFramework.gameObject.BroadcastMessage("CustomZCoinTutorialActivate");
		}
		

	    // Destruction waits for the computed duration so the particle effects can finish.
	    if (fGetDestroyBool()) {
	        Destroy(gameObject, duration);
	    }
	}

    protected override void Start()
	{
		base.Start();
		
		// The coin stays only if this level's medal is none of cNone, cBronze or cSilver and the
		// act's Level_15 medal is not cNone.
		tLevelStats.tMedal crowMedal = tGame.Instance.Player.fLevelMedal(tGame.Instance.CurrentSceneStats.ActId, tGame.Instance.CurrentSceneStats.LevelId);
		tLevelStats.tMedal goldMedal = tGame.Instance.Player.fLevelMedal(tGame.Instance.CurrentSceneStats.ActId, tLevelStats.tLevelId.Level_15 );
		if( crowMedal == tLevelStats.tMedal.cNone || crowMedal == tLevelStats.tMedal.cBronze || crowMedal == tLevelStats.tMedal.cSilver || goldMedal == tLevelStats.tMedal.cNone )
		{
			Destroy( gameObject );
		}
	}
	#endregion
}
