/*
 * This file is the class for the gems you can collect
 */
using UnityEngine;
using System;

public class tGem : tPickUp
{
	#region Events
    public event EventHandler<EventArgs> OnGemCollected = delegate { };
    #endregion

    #region Constructor
    public tGem()
    {
    }
    #endregion

    #region Public Interface

    /// <summary>
    /// Called when the player collides and picks up a gem
    /// </summary>
    public override void fOnPickUp() 
    {
        base.fOnPickUp();

        OnGemCollected(this, System.EventArgs.Empty);        
        SendMessage("TutorialGemCollected", SendMessageOptions.DontRequireReceiver);
    }
    #endregion

    #region Protected Initialization
    protected override void Start()
    {
        base.Start();
    }
    #endregion
}
