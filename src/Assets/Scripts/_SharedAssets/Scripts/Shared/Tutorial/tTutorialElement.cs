/*
 * Contract the controller drives: it polls Finished, fades the element with an opacity going from
 * 1 toward 0, and passes the tutorial name after spawning.
 */
using UnityEngine;

public abstract class tTutorialElement : MonoBehaviour
{
    //===========================================
    // Public Functions
    //===========================================
    public abstract bool Finished
    {
        get;
    }

    public abstract void fSkip();

    public abstract void fFadeOut( float opacity );

    public abstract void fSetTutorialData( string tutorialName );
}
