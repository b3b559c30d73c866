/*
 * On click, this button either loads a scene by name, loads it by numeric ID, or restarts the
 * current scene. When waitForTransition is set, it only sends "EnableTransitionMenu" to the menu
 * framework with this object.
 */
using UnityEngine;

public class button_changeLevel : MonoBehaviour {
  public string levelName = string.Empty;
	public int levelID;
	public bool waitForTransition;
	
	[SerializeField]
	private bool mRestartCurrentLevel;
	
	private void OnClick ( ) {
		if (waitForTransition) {
			tGame.Instance.MenuFramework.SendMessage("EnableTransitionMenu", gameObject);
		} else {
			TransitionMenuEnabled();
		}
	}
	
	private void TransitionMenuEnabled() {

		// Unused assets are released before the next scene starts loading.
		Resources.UnloadUnusedAssets();
		
		if (!mRestartCurrentLevel) 
		{

      // A non-empty levelName takes precedence; levelID is used only when the name is empty.
      if (string.IsNullOrEmpty(levelName))
      {
        tGame.Instance.fLoadScene((uint) levelID);
      }
      else
      {
        tGame.Instance.fLoadScene(levelName);      
      }

			
		} 
		else {
			tGame.Instance.fRestartScene();
		}
		
	}
}
