/*
 * Attaches the pickup to a hand object by copying the hand's transform and reparenting under it,
 * detaches it, or deactivates it.
 */
using UnityEngine;

public class tSword : tPickUp
{
    public GameObject swordHand;

    public void fEquipSword(bool equip)
    {
        if (equip)
        {
			tComponent.fCopyTransform( swordHand.transform, transform );
            transform.parent = swordHand.transform;
        }
        else
        {
            transform.parent = null;
        }
    }

    public void fDisableSword()
    {
        gameObject.SetActive(false);
    }
}
