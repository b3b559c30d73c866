/*
 * Turns on every tFlipper under this object while a collider carrying PlayerCollider is inside the
 * trigger, and turns them off when such a collider leaves. The flipper list is gathered once in
 * Awake, so flippers added as children later are not switched.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Collider))]
public class FlipperTrigger : MonoBehaviour
{
    private List<tFlipper> flippersInTrigger;

    private void Awake()
    {
        flippersInTrigger = new List<tFlipper>();
        // GetComponentsInChildren also searches this GameObject itself, and by default it returns
        // only components on active objects.
        tFlipper[] flipperCollection = gameObject.GetComponentsInChildren<tFlipper>();
        for (int i = 0; i < flipperCollection.Length; ++i)
        {
            flippersInTrigger.Add(flipperCollection[i]);
        }
    }

    protected void OnTriggerEnter(Collider info)
    {
        PlayerCollider playerController = info.gameObject.GetComponent<PlayerCollider>();
        if (playerController != null)
        {
            foreach (tFlipper flipper in flippersInTrigger)
            {
                flipper.Active = true;
            }
        }
    }
    
    protected void OnTriggerExit(Collider info)
    {
        PlayerCollider playerController = info.gameObject.GetComponent<PlayerCollider>();
        if (playerController != null)
        {
            foreach (tFlipper flipper in flippersInTrigger)
            {
                flipper.Active = false;
            }
        }
    }
}
