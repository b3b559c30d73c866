/*
 * Lets the prince hang from a chain link and slide along it. On release, if the prince moves
 * nearly along the chain and a neighbouring link lies that way, the release becomes momentum
 * instead. Each frame fControlGrabState decays that momentum and moves the local attach point
 * along the link. When the point runs off an end, control passes to the next link through
 * fPassControl. Start links each controller to the one above it through the hinge's connected
 * body.
 */
using UnityEngine;

public class tChainController : tGrabController
{
	/// <summary>
	/// A release counts as along the chain when the absolute dot product of exit velocity and chain
	/// direction is at least this; 0.9 allows about 26 degrees off.
	/// </summary>
	private const float cDotRangeForVertical = 0.9f;

	/// <summary>
	/// Turns release speed into sliding momentum, e.g. a speed of 10 gives a momentum of 4 units
	/// per second.
	/// </summary>
	private const float cMomentumScalar = 0.4f;
	/// <summary>
	/// Momentum moves toward zero by this much per second, so a momentum of 4 stops after about
	/// 0.57 s, having moved the attach point about 1.14 units.
	/// </summary>
	private const float cMomentumDecayScalar = 7f;
	
	
	[SerializeField]
	private bool mShowCollider = false;
	
	private float mMomentum = 0f;
	private float mLinkLength = 0f;
	/// <summary>
	/// The hand's local hang point; its y runs from 0 at the top of the link to -mLinkLength at the
	/// bottom.
	/// </summary>
	private Vector3 mAttachPoint = Vector3.zero;
	private tChainController mUpstreamLink;
	private tChainController mDownstreamLink;
	private tChainSpawner mChainSpawner;
	
	public override void fControlGrabState(tPrinceLogic princeLogic, bool dragging)
	{
		//Fix Prince's position based upon attach point
		if(mMomentum != 0f)
		{
			float sign = Mathf.Sign(mMomentum);
			mMomentum += (-sign * Time.deltaTime * cMomentumDecayScalar);
			// Negative momentum raises the attach point toward and past y = 0, and positive
			// momentum lowers it.
			mAttachPoint -= Vector3.up * mMomentum * Time.deltaTime;

			if(mAttachPoint.y > 0f)
			{
				if(mUpstreamLink != null)
				{
					// Running off the top hands the prince, with the same momentum, to the bottom
					// of the upstream link (t = 1); with no upstream link the point is clamped at
					// the top.
					mUpstreamLink.fPassControl(princeLogic, 1f, mMomentum);
					fDisconnectWithoutDisable();
					return;
				}else
				{
					mAttachPoint.y = 0f;
				}
			}else if(mAttachPoint.y < -mLinkLength)
			{
				if(mDownstreamLink != null)
				{
					// Running off the bottom hands over to the top of the downstream link (t = 0);
					// with no downstream link the point is clamped at the bottom.
					mDownstreamLink.fPassControl(princeLogic, 0f, mMomentum);
					fDisconnectWithoutDisable();
					return;
				}else
				{
					mAttachPoint.y = -mLinkLength;
				}
			}

			// The hand's hinge is cleared, the hand is moved to the attach point in world space,
			// and the hinge is then reconnected to AttachPrinceTo.
			princeLogic.GrabHand.GetComponent<HingeJoint>().connectedBody = null;
			princeLogic.GrabHand.transform.position = transform.position + transform.TransformDirection(mAttachPoint);
			princeLogic.GrabHand.GetComponent<HingeJoint>().connectedBody = AttachPrinceTo;
			GrabShot.fSetLookAtOffset(mAttachPoint);
			
			// Once decay pushes momentum past zero in a frame, it is set to exactly zero so it
			// cannot start sliding the other way.
			if(Mathf.Sign(mMomentum) != sign)
			{
				mMomentum = 0f;
			}
		}

		if ( !dragging ) { return; }
		
		// The drag velocity is the touch position minus the prince position less
		// InitialTouchOffset, with both flattened to z = 0, so a larger gap gives a faster pull
		// toward the finger.
		Vector3 lTouchPosition = tGame.Instance.CameraLogic.fWorldPosition(UICamera.lastTouchPosition);
		lTouchPosition = Vector3.Exclude(Vector3.forward, lTouchPosition);
		
		Vector3 lPrincePosition = Vector3.Exclude(Vector3.forward, princeLogic.transform.position) - InitialTouchOffset;
		
		Vector3 lVelocity = lTouchPosition - lPrincePosition;
		
		princeLogic.fSetPrinceVelocityByMass(lVelocity);
	}
	
	protected override void Awake()
	{
		base.Awake();
		
		controlRadius = 2f;
		grabTime = 0.25f;
		
		mAttachPoint = Vector3.zero;
		mMomentum = 0f;		
		// The collider's local height sets how far mAttachPoint.y may travel before a handover.
		mLinkLength = AttachPrinceTo.GetComponent<BoxCollider>().size.y;
		
		if(GrabShot == null)
		{
			GrabShot = gameObject.AddComponent<tCameraShot>();
		}
		GrabShot.LookIsInWorldSpace = false;
	}
	
	protected virtual void Start()
	{
		HingeJoint lJoint = AttachPrinceTo.hingeJoint;
		if(lJoint == null)
		{
			Debug.LogError("tChainController.Start - no hinge joint on the mAttachPrinceTo object.");
			return;
		}		
		
		if(lJoint.connectedBody != null)
		{
			// The link this one hangs from is the body its hinge connects to, and that link
			// records this one as its downstream neighbour.
			mUpstreamLink = lJoint.connectedBody.GetComponentInChildren<tChainController>();
			
			if(mUpstreamLink != null)
			{
				mUpstreamLink.fAlertChainBro(this);
			}
		}
		
		Transform lParentTraverser = gameObject.transform.parent;
		// Walks up the parents and stops at the first ancestor that has a tChainSpawner.
		while(lParentTraverser != null && mChainSpawner == null)
		{
			mChainSpawner = lParentTraverser.GetComponent<tChainSpawner>();
			lParentTraverser = lParentTraverser.parent;	
		}
	}
	
	protected override void OnDrawGizmos()
	{
		if(!mShowCollider) { return; }
		
		Gizmos.color = new Color(0f, 1f, 0f, .25f);
		BoxCollider lCollider = collider as BoxCollider;
		if(lCollider != null)
		{
			Gizmos.DrawCube(gameObject.transform.position + lCollider.center, lCollider.size);
		}
	}
	
	protected override void fAttemptRelease(tPrinceLogic princeLogic)
	{
		ExitVelocity = princeLogic.fGetPrinceVelocity();
		
		float lDotProduct = Vector3.Dot(ExitVelocity.normalized, fChainDirection());
		// Moving up the chain with an upstream link sets negative momentum, and moving down with a
		// downstream link sets positive momentum, so the prince slides instead of letting go; any
		// other case falls through to the base release.
		if ( Mathf.Abs(lDotProduct) >= cDotRangeForVertical )
		{
			if ( lDotProduct > 0f )
			{
				if ( mUpstreamLink )
				{
					mMomentum = ExitVelocity.magnitude * -cMomentumScalar;
					return;
				}
			}
			else
			{
				if ( mDownstreamLink )
				{
					mMomentum = ExitVelocity.magnitude * cMomentumScalar;
					return;
				}
			}
		}
		
		base.fAttemptRelease( princeLogic );
	}
	
	private Vector3 fChainDirection()
	{
		// Uses transform.up unless a spawner exists and its ChainLocalExitAngle is false; in that
		// case it uses the spawner's AnchorDirection.
		return ( mChainSpawner == null || mChainSpawner.ChainLocalExitAngle )
			? transform.up 
			: mChainSpawner.AnchorDirection;
	}
	
	/// <summary>
	/// Ends this link's hold when control passes to a neighbour. Unlike fOnDisconnected, it
	/// re-enables this collider and leaves the neighbours' colliders alone.
	/// </summary>
	void fDisconnectWithoutDisable()
	{
		mAttachPoint = Vector3.zero;
		mMomentum = 0f;
		
		collider.enabled = true;
		
		if(GrabShot != null)
		{
			tGame.Instance.CameraLogic.fRemoveShot(GrabShot);
		}
		
		fFireReleaseEvent();
	}
	
	private void fAlertChainBro(tChainController downstreamBro)
	{
		mDownstreamLink = downstreamBro;
	}
	
	private void fPassControl(tPrinceLogic prince, float t, float newMomentum)
	{
		mMomentum = newMomentum;
		
		mAttachPoint = Vector3.up * t * -mLinkLength;
		
		GrabShot.fSetLookAtOffset(mAttachPoint);
		prince.GrabNode = this;		
		prince.GrabHand.GetComponent<HingeJoint>().connectedBody = AttachPrinceTo;
		prince.GrabHand.transform.position = transform.position + transform.TransformDirection(mAttachPoint);
		
		fOnConnected();
	}
	
	private void fOnDisableUp(int numLinks)
	{
		// The test uses the count before the decrement, and the reduced count is passed on, so a
		// call with 5 disables this link and the four above it.
		if(numLinks-- <= 0) { return; }
		
		collider.enabled = false;
		StartCoroutine(fEnableTrigger(disabledTime));
		
		if(mUpstreamLink != null)
		{
			mUpstreamLink.fOnDisableUp(numLinks);
		}
	}
	
	private void fOnDisableDown(int numLinks)
	{
		if(numLinks-- <= 0) { return; }
		
		collider.enabled = false;
		StartCoroutine(fEnableTrigger(disabledTime));
		
		if(mDownstreamLink != null)
		{
			mDownstreamLink.fOnDisableDown(numLinks);
		}
	}
	
	public override void fOnDisconnected()
	{
		if(mUpstreamLink != null)
		{
			// Disables up to five links above and five below, and then this link's own collider.
			mUpstreamLink.fOnDisableUp(5);
		}
		
		if(mDownstreamLink != null)
		{
			mDownstreamLink.fOnDisableDown(5);
		}	
		
		mAttachPoint = Vector3.zero;
		mMomentum = 0f;
		
		collider.enabled = false;
		
		base.fOnDisconnected();
	}
}
