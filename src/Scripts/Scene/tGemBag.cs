/*
 * Gem bag pickup: when a collider carrying a PlayerCollider component enters its trigger, it plays
 * the collect animation, turns on the collect effect and turns off the glow. Each of the three
 * references is optional and is skipped when unassigned.
 */
using UnityEngine;

/// <summary>
/// The main data container for a gem bag.
/// </summary>
public class tGemBag : MonoBehaviour
{
	//--------------------------------------------------------------------------
	public GameObject collectEffect;

	//--------------------------------------------------------------------------
	public GameObject glowEffect;

	//--------------------------------------------------------------------------
	public Animation bagAnimation;

	//--------------------------------------------------------------------------
	private void Start()
	{

	}
	
	//--------------------------------------------------------------------------
	private void Update()
	{

	}
	
	//--------------------------------------------------------------------------
	private void OnTriggerEnter(Collider info)
	{
		var playerCollider = info.gameObject.GetComponent<PlayerCollider>();

		// Colliders without a PlayerCollider are ignored.
		if(playerCollider != null)
		{
			CollectBag();
		}
	}

	private void CollectBag()
	{
		if(bagAnimation != null)
		{
			// Requires a clip named GemBagCollect on the assigned Animation.
			bagAnimation.Play("GemBagCollect");
		}

		if(collectEffect != null)
		{
			collectEffect.SetActive(true);
		}

		if(glowEffect != null)
		{
			glowEffect.SetActive(false);
		}
	}
}
