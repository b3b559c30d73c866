/*
 * Sets up the slot machine scene and gives out its scene references. On Start it reports that
 * loading has finished, switches the menu framework to the slot machine menu with its interface
 * disabled, then finds the controller under that menu and initializes it. The getters return the
 * serialized machine, token, lever, gauge needle and particle effect references.
 */
using UnityEngine;

public class tSlotMachine : MonoBehaviour
{	
	[SerializeField]
	private GameObject mPlushkinSlotMachine;
	[SerializeField]
	private GameObject mPlushkinSlotToken;

	[SerializeField]
	private GameObject mLeverObject;
	[SerializeField]
	private GameObject mGaugeNeedle;
	

	[SerializeField]
	private ParticleSystem mCoinSlotFX;
	
	[SerializeField]
	private ParticleSystem mVentFX;
	
	[SerializeField]
	private ParticleSystem mLeverFX;
	
	[SerializeField]
	private ParticleSystem mRandomizerFX;
	
	[SerializeField]
	private ParticleSystem mWinFX;
	
		
	
	public GameObject fGetSlotMachineObject()
	{
		return mPlushkinSlotMachine;
	}
	
	public GameObject fGetSlotTokenObject()
	{
		return mPlushkinSlotToken;
	}
	
    public GameObject fGetLeverObject()
    {
        return mLeverObject; 
    }

    public GameObject fGetGaugeNeedle()
    {
        return mGaugeNeedle;
    }

    public ParticleSystem fGetCoinSlotFX()
	{
		return mCoinSlotFX;
	}
	
	public ParticleSystem fGetVentFX()
	{
		return mVentFX;
	}
	
	public ParticleSystem fGetLeverFX()
	{
		return mLeverFX;
	}
	
	public ParticleSystem fGetRandomizerFX()
	{
		return mRandomizerFX;
	}
	
	public ParticleSystem fGetWinFX()
	{
		return mWinFX;
	}
			
	// Use this for initialization
	void Start ()
    {
        tGame.Instance.fSetLoadFinished();
        tGame.Instance.MenuFramework.ChangeTo(eMenuID.SlotMachine);
        tGame.Instance.MenuFramework.fSetInterfaceEnabled(false);
		// The menu object is fetched after ChangeTo, so the lookup reads the menu that ChangeTo
		// made current. The controller is then searched for among that menu's children.
		GameObject menuObj = tGame.Instance.MenuFramework.fGetCurrentMenuObject();
        tSlotMachineController controllerObject = menuObj.GetComponentInChildren<tSlotMachineController>();

		controllerObject.fInitialize();
	}	
}
