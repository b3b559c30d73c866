using System;
using System.Collections.Generic;
using UnityEngine;
public class tTriggerLogic : tColliderBase
{
	public class tTriggerEventArgs : EventArgs
	{
		public Collider Trigger
		{
			get { return mTrigger; }
			set { mTrigger = value; }
		}
		
		public Collider Tripper
		{
			get { return mTripper; }
			set { mTripper = value; }
		}
		
		private Collider mTrigger;
		private Collider mTripper;
		
		public tTriggerEventArgs()
		{
			mTrigger = null;
			mTripper = null;
		}
		
		public tTriggerEventArgs(Collider trigger, Collider tripper)
		{
			mTrigger = trigger;
			mTripper = tripper;
		}
	}
	
	
	private List<GameObject> mOccupants;
	
	
	private event EventHandler<tTriggerEventArgs> mOnTriggerEnterHandlers;
	private event EventHandler<tTriggerEventArgs> mOnTriggerExitHandlers;
	
	
	/// <summary>
	/// Gets or sets the OnTriggerEnter event handlers.  Use this to add/remove listeners to
	/// the OnTriggerEnter event.
	/// </summary>
	/// <value>The OnTriggerEnter event handlers.</value>
	public EventHandler<tTriggerEventArgs> OnTriggerEnterHandlers
	{
		get { return mOnTriggerEnterHandlers; }
		set { mOnTriggerEnterHandlers = value; }
	}
	
	/// <summary>
	/// Gets or sets the OnTriggerExit event handlers.  Use this to add/remove listeners to
	/// the OnTriggerExit event.
	/// </summary>
	/// <value>The OnTriggerExit event handlers.</value>
	public EventHandler<tTriggerEventArgs> OnTriggerExitHandlers
	{
		get { return mOnTriggerExitHandlers; }
		set { mOnTriggerExitHandlers = value; }
	}
	
	/// <summary>
	/// Indicates whether a given game object is in the bounds of this instance
	/// </summary>
	/// <param name="go">A game object instance.</param>
	/// <returns><c>True</c> if <paramref name="go"/> is within the bounds of this instance,
	/// <c>False</c> otherwise</returns>
	public override bool fContains(GameObject go)
	{
		return mOccupants.Contains(go);
	}
	
	
	
	protected override void Awake()
	{
		base.Awake();
		
		mOccupants = new List<GameObject>();
		
		mOnTriggerEnterHandlers = delegate {};
		mOnTriggerExitHandlers = delegate {};
	}
	
	protected override void Start()
	{
		base.Start();

		Collider collider = fGetColliderComponent();
		if(collider.isTrigger == false)
		{
			Debug.LogWarning("tTriggerLogic::Start - collider on GameObject [" + gameObject.name + "] is not a trigger! Setting it to be a trigger...");
			collider.isTrigger = true;
		}
	}
	
	protected virtual void FixedUpdate()
	{
		for (int idx = mOccupants.Count - 1; 0 <= idx; --idx)
		{
			if (mOccupants[idx] == null)
			{
				mOccupants.RemoveAt(idx);
			}
		}
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		mOccupants = null;
		
		mOnTriggerEnterHandlers = null;
		mOnTriggerExitHandlers = null;
	}
	
	protected virtual void OnTriggerEnter(Collider other)
	{
		mOccupants.Add(other.gameObject);
	
		if (this.EventForwardingEnabled == true)
			mOnTriggerEnterHandlers(this, new tTriggerEventArgs(fGetColliderComponent(), other));
	}
	
	protected virtual void OnTriggerExit(Collider other)
	{
		mOccupants.Remove(other.gameObject);
		
		if (this.EventForwardingEnabled == true)
			mOnTriggerExitHandlers(this, new tTriggerEventArgs(fGetColliderComponent(), other));
	}
	
	protected override void fUpdateEventForwarding()
	{
		if (this.EventForwardingEnabled == true)
		{
			Collider trigger = fGetColliderComponent();
			foreach (GameObject tripper in mOccupants)
			{
				if (tripper != null)
					mOnTriggerEnterHandlers(this, new tTriggerEventArgs(trigger, tripper.GetComponent<Collider>()));
			}
		}
		else
		{
			Collider trigger = fGetColliderComponent();
			foreach (GameObject tripper in mOccupants)
			{
				if (tripper != null)
					mOnTriggerExitHandlers(this, new tTriggerEventArgs(trigger, tripper.GetComponent<Collider>()));
			}
		}
	}
}
