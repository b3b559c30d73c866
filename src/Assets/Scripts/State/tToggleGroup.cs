using UnityEngine;
/// <summary>
/// Enables and Disables a group based off of the given button's 
/// toggled state. 
/// </summary>
public class tToggleGroup : MonoBehaviour
{	
	//===========================================
	// Private Members
	//===========================================	
	[SerializeField]
	private GameObject mFirstObject = null;
	[SerializeField]
	private GameObject mSecondObject = null;
	
	
	//==========================================
	// Public Methods
	//==========================================
	/// <summary>
	/// Shows the first object and hides the 
	/// other object.
	/// </summary>
	public void fShowFirst()
	{
		fShowHide( mFirstObject, mSecondObject );
	}
	
	
	/// <summary>
	/// Shows the second object and hides the 
	/// other object.
	/// </summary>	
	public void fShowSecond()
	{
		fShowHide( mSecondObject, mFirstObject );
	}
	
	
	/// <summary>
	/// Toggles which object is active.
	/// </summary>	
	public void fToggle()
	{
		mFirstObject.SetActive( !mFirstObject.activeSelf );
		mSecondObject.SetActive( !mSecondObject.activeSelf );
	}

    
	//==========================================
	// Private Methods
	//==========================================
	void fShowHide( GameObject showObject, GameObject hideObject )
	{
		if( !showObject.activeSelf ) 
		{ 
			showObject.SetActive( true );
		}
		
		if( hideObject.activeSelf ) 
		{ 
			hideObject.SetActive( false ); 
		}
	}
}
