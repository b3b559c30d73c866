/*
 * Base component holding a tButton reference and an empty overridable fOnButtonTriggered hook for
 * subclasses; Awake only calls the base.
 */
using UnityEngine;

public class tTriggeredObject : tComponent
{
    #region ExposedVariables

    public tButton mButton;

    #endregion // ExposedVariables

    #region Virtual Methods

    protected override void Awake( )
    {
        base.Awake();
    }

    // called when the button is triggered
    protected virtual void fOnButtonTriggered( )
    {
    }

    #endregion // Virtual Methods
}
