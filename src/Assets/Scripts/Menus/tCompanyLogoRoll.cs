/*
 * Exposes a Finished flag that is false after Awake and becomes true once fRollFinished is called.
 */
using UnityEngine;


public class tCompanyLogoRoll : MonoBehaviour
{
    public bool Finished{ get; private set; }

    #region Unity API Funcitons

    public void Awake()
    {
        Finished = false;
    }

    #endregion

    #region Public Functions

    public void fRollFinished()
    {
        Finished = true;
    }
	
	#endregion
}
