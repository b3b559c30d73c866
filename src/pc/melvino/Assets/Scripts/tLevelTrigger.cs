/*
 * Turns Unity trigger-collider contacts into enter, exit and stay events that other code
 * subscribes to. Optional settings add a player-only filter, a required count of earlier
 * activations, a cooldown between counted activations, a delay before firing and one-shot
 * behaviour. Start snapshots the inspector settings so that Reset can restore them and clear the
 * counters. Entry arrives through OnTriggerEnter, while exit and stay are handled by fTriggerExit
 * and fTriggerStay, which act only when their flags are set.
 */
using UnityEngine;
using System.Collections;

public class tLevelTrigger : tComponent
{
	public event System.EventHandler<System.EventArgs> OnTriggerEntered;
	public event System.EventHandler<System.EventArgs> OnTriggerExited;
	public event System.EventHandler<System.EventArgs> OnTriggerStayed;

	public float ActivationDelay;
	public int NumActivationsRequired;
	public float DelayBetweenActivations;
	public bool Enabled = true;
	public bool PlayerOnly = true;
	public bool TriggerOnce = true;
	public bool CheckForExit;
	public bool CheckForOverlapping;
	public Collider lastTriggerer;
	public Collision lastCollider;
	
	protected int NumActivations;
	protected bool Triggered = false;
	protected bool TriggeredExit = false;
	protected bool WaitingForDelay = false;
	
	/// <summary>
	/// Copies of the public settings taken in Start; Reset writes them back, so settings changed at
	/// runtime, for example through fEnable, are undone by a reset.
	/// </summary>
	protected bool rEnabled;
	protected bool rPlayerOnly;
	protected bool rTriggerOnce;
	protected float rActivationDelay;
	protected int rNumActivationsRequired;
	protected float rDelayBetweenActivations;
	protected bool rCheckForOverlapping;

	protected override void Start ()
	{
		base.Start ();
		
		// Helper components are added only when the matching flag is already set at Start; turning
		// CheckForExit or CheckForOverlapping on later adds nothing.
		if (CheckForExit)
		{
			gameObject.AddComponent<tLevelTriggerExit>();
		}

		if (CheckForOverlapping)
		{
			gameObject.AddComponent<tLevelTriggerStay>();
		}

		rEnabled = Enabled;
		rPlayerOnly = PlayerOnly;
		rTriggerOnce = TriggerOnce;
		rActivationDelay = ActivationDelay;
		rNumActivationsRequired = NumActivationsRequired;
		rDelayBetweenActivations = DelayBetweenActivations;
		rCheckForOverlapping = CheckForOverlapping;	
	}
	
	public void Reset ()
	{
		// Stopping coroutines first cancels any pending delayed event and any running cooldown, so
		// neither can fire or clear WaitingForDelay after the counters are reset.
		StopAllCoroutines ();
		
		Enabled = rEnabled;
		PlayerOnly = rPlayerOnly;
		TriggerOnce = rTriggerOnce;
		ActivationDelay = rActivationDelay;
		NumActivationsRequired = rNumActivationsRequired;
		DelayBetweenActivations = rDelayBetweenActivations;
		CheckForOverlapping = rCheckForOverlapping;

		NumActivations = 0;
		Triggered = false;
		TriggeredExit = false;
		WaitingForDelay = false;
	}
	
	public void fEnable(bool shouldEnable)
	{
		if (shouldEnable)
		{
			Enabled = true;
		}
		else
		{
			Enabled = false;
		}
	}

	public void OnTriggerEnter (Collider other)
	{
		tPlayerController playerController;

		// A collider carrying tQueenBubbleTemp counts as the player: its controller comes from a
		// scene-wide FindObjectOfType lookup rather than from the collider itself.
		if (other.gameObject.GetComponent<tQueenBubbleTemp>() != null)
		{
			playerController = (FindObjectOfType(typeof(tPlayerController)) as tPlayerController);
		}
		else
		{
			PlayerCollider playerCollider = other.gameObject.GetComponent<PlayerCollider>();
			
			if (playerCollider != null)
				playerController = playerCollider.PlayerController;
			else
				playerController = null;
		}
		
		tDynamicObject dynamicObject = null;
		
		if (playerController != null)
		{
			dynamicObject = playerController.mPlayerRagdoll;
		}
		
		// With PlayerOnly set, the contact must resolve to a controller whose mPlayerRagdoll is
		// non-null; with it cleared, any collider passes.
		if (!PlayerOnly || (PlayerOnly && dynamicObject != null))
		{
			if (Enabled)
			{
				if ((playerController != null && PlayerOnly) || !PlayerOnly)
				{
					if (!WaitingForDelay)
					{
						// Firing waits until the counter equals the required count. The count is
						// raised after this check, so NumActivationsRequired = 3 lets the first
						// three qualifying entries only count (0, 1, 2 become 1, 2, 3), and the
						// fourth one fires.
						if (NumActivationsRequired == 0 || (NumActivations == NumActivationsRequired))
						{
							if ((TriggerOnce && !Triggered) || !TriggerOnce)
							{
								// Triggered is set before the subscriber check, so with
								// TriggerOnce a contact made while nobody listens still uses up
								// the single firing.
								Triggered = true;
								if (OnTriggerEntered != null)
								{
									if (ActivationDelay == 0)
									{
										// lastTriggerer is stored only on this immediate path; the
										// delayed path through fTriggerDelay leaves it unchanged.
										lastTriggerer = other;
										if(OnTriggerEntered != null)OnTriggerEntered(this, new System.EventArgs());
									}
									else
									{
										StartCoroutine (fTriggerDelay(ActivationDelay));
									}
								}
							}
						}
					}
					
					// Counting stops once the required number is reached. A positive
					// DelayBetweenActivations starts a cooldown during which later contacts
					// neither fire nor count.
					if (!WaitingForDelay && NumActivations < NumActivationsRequired)
					{
						if (DelayBetweenActivations > 0)
						{
							WaitingForDelay = true;
							StartCoroutine(fWaitingForDelay());
						}
						
						++NumActivations;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Follows the same rules as OnTriggerEnter but has its own TriggeredExit flag. It shares
	/// NumActivations and WaitingForDelay with entry, so exits and entries add to one count.
	/// </summary>
	public void fTriggerExit(Collider other)
	{
		if (CheckForExit)
		{
			tPlayerController playerController;

			if (other.gameObject.GetComponent<tQueenBubbleTemp>() != null)
			{
				playerController = (FindObjectOfType(typeof(tPlayerController)) as tPlayerController);
			}
			else
			{
				PlayerCollider playerCollider = other.gameObject.GetComponent<PlayerCollider>();
				
				if (playerCollider != null)
					playerController = playerCollider.PlayerController;
				else
					playerController = null;
			}

			tDynamicObject dynamicObject = null;
			
			if (playerController != null)
			{
				dynamicObject = playerController.mPlayerRagdoll;
			}
			
			if (!PlayerOnly || (PlayerOnly && dynamicObject != null))
			{
				if (Enabled)
				{
					if ((playerController != null && PlayerOnly) || !PlayerOnly)
					{
						if (!WaitingForDelay)
						{
							if (NumActivationsRequired == 0 || (NumActivations == NumActivationsRequired))
							{
								if ((TriggerOnce && !TriggeredExit) || !TriggerOnce)
								{
									TriggeredExit = true;
									if (OnTriggerExited != null)
									{
										if (ActivationDelay == 0)
										{
											lastTriggerer = other;
											if(OnTriggerExited != null)OnTriggerExited(this, new System.EventArgs());
										}
										else
										{
											StartCoroutine (fTriggerDelay(ActivationDelay, true));
										}
									}
								}
							}
						}
						
						if (!WaitingForDelay && NumActivations < NumActivationsRequired)
						{
							if (DelayBetweenActivations > 0)
							{
								WaitingForDelay = true;
								StartCoroutine(fWaitingForDelay());
							}
							
							++NumActivations;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Raises OnTriggerStayed on every call that passes the enabled and player checks, ignoring
	/// activation counts, delays and TriggerOnce.
	/// </summary>
	public void fTriggerStay(Collider other)
	{
		if (CheckForOverlapping && Enabled)
		{
			tPlayerController playerController;
			
			if (other.gameObject.GetComponent<tQueenBubbleTemp>() != null)
			{
				playerController = (FindObjectOfType(typeof(tPlayerController)) as tPlayerController);
			}
			else
			{
				PlayerCollider playerCollider = other.gameObject.GetComponent<PlayerCollider>();
				
				if (playerCollider != null)
					playerController = playerCollider.PlayerController;
				else
					playerController = null;
			}
			
			tDynamicObject dynamicObject = null;
			
			if (playerController != null)
			{
				dynamicObject = playerController.mPlayerRagdoll;
			}
			
			if (!PlayerOnly || (PlayerOnly && dynamicObject != null))
			{
				if (OnTriggerStayed != null)
				{
					OnTriggerStayed(this, new System.EventArgs());
				}
			}
		}
	}

	/// <summary>
	/// After duration seconds, raises the exit event when exit is true and the enter event
	/// otherwise.
	/// </summary>
	protected IEnumerator fTriggerDelay(float duration, bool exit = false)
	{
		yield return new WaitForSeconds(duration);

		if (exit) OnTriggerExited(this, new System.EventArgs()); else OnTriggerEntered(this, new System.EventArgs());
	}

	/// <summary>
	/// Ends the cooldown started in OnTriggerEnter or fTriggerExit.
	/// </summary>
	protected IEnumerator fWaitingForDelay()
	{
		yield return new WaitForSeconds(DelayBetweenActivations);

		WaitingForDelay = false;
	}
}
