/*
 * Drives the three star icons of a level's HUD: Awake dims each assigned star to quarter alpha,
 * and fStarCollected reports a star to the scene, tweens its icon to opaque white over 0.2 seconds
 * and bursts a particle effect on it.
 */
using UnityEngine;

public class StarController : tComponent
{
	#region Member Data
	[SerializeField] private UISprite mStar1Sprite;
	[SerializeField] private UISprite mStar2Sprite;
	[SerializeField] private UISprite mStar3Sprite;

	[SerializeField] private GameObject mStarRevealParticlePrefab;
	
	private tLevelData		mLevelData = null;
	#endregion
	
	#region Unity Interface
	public void fStarCollected( tStar.Star starNumber )
	{
	
		tGame.Instance.Scene.fStarCollected(starNumber);
		
		GameObject parent = null;
		switch( starNumber )
		{
		case tStar.Star.Star1:
			TweenColor.Begin( mStar1Sprite.gameObject, 0.2f, Color.white );
			parent = mStar1Sprite.gameObject;
			break;
		case tStar.Star.Star2:
			TweenColor.Begin( mStar2Sprite.gameObject, 0.2f, Color.white );
			parent = mStar2Sprite.gameObject;
			break;
		case tStar.Star.Star3:
			TweenColor.Begin( mStar3Sprite.gameObject, 0.2f, Color.white );
			parent = mStar3Sprite.gameObject;
			break;
		}
		
		// Reached only for a tStar.Star value outside the three cases; the scene has already been
		// told about it by then.
		if( parent == null )
		{
			Debug.LogError( "StarController.fStarCollected - null parent how did this even happen" );
			return;
		}
		
		GameObject starRevealParticle = NGUITools.AddChild( parent, mStarRevealParticlePrefab );
		starRevealParticle.transform.localPosition += Vector3.forward*100f;
		ParticleSystem[] particles = starRevealParticle.GetComponentsInChildren<ParticleSystem>();
		
		foreach( ParticleSystem p in particles )
		{
			// Particle objects take this controller's layer so they are culled by the same cameras
			// as the HUD.
			p.gameObject.layer = gameObject.layer;
			p.Play();
		}
	}
	
	protected override void Awake()
	{
		base.Awake();
		
		Color color = Color.white;
		color.a = 0.25f;
		
		if( mStar1Sprite != null )
		{
			mStar1Sprite.color = color;
		}
		
		if( mStar2Sprite != null )
		{
			mStar2Sprite.color = color;
		}
		
		if( mStar3Sprite != null )
		{
			mStar3Sprite.color = color;
		}
	}
	#endregion
}
