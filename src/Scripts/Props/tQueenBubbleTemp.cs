/*
 * Raises OnCollision on every physics collision, passing no details; transformGrabPoint is not
 * used here.
 */
using System;
using UnityEngine;

public class tQueenBubbleTemp : tComponent {
    public event EventHandler<EventArgs> OnCollision;
	
    public Transform transformGrabPoint;

    private void OnCollisionEnter(Collision info) {
        if (OnCollision != null) {
            OnCollision(this, new EventArgs());
        }
    }
}
