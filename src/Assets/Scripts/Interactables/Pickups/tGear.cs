/*
 * This file is the class for the gears the prince collects
 */
using UnityEngine;
using nMessenger;

public class tGear : tPickUp
{
    public tGear()
    {
    }

    public override void fOnPickUp()
    {
        base.fOnPickUp();
    }
}
