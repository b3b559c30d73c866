/*
 * Shows scene-loading progress on a slider. Start subscribes one handler to the begin, update and
 * end load events, then starts loading defaultLoadLevelName. Every event copies its Progress value
 * into the bar, and OnDestroy removes the subscriptions.
 */
using UnityEngine;

//=============================================================================
// Load Level
//=============================================================================
public class tLoadLevelMenu : MonoBehaviour {
	
	public  string    defaultLoadLevelName;
	public UISlider   progressBar;
	
	
	//
	// MonoBehaviour
	//
	protected virtual void Awake() { 

		if (progressBar == null) {
			Debug.LogError("tLoadLevel::Start( ) - (" + gameObject.name + ") progressBar cannot be null!");
		}
		
		progressBar.sliderValue = 0;
	}
	
	protected virtual void Start() {
		
		tGame lGame = tGame.Instance;
		
		// The same handler serves all three events, because each one only needs to mirror
		// args.Progress.
		lGame.OnSceneLoadBeginHandlers  += fOnSceneLoadHandler;
		lGame.OnSceneLoadUpdateHandlers += fOnSceneLoadHandler;
		lGame.OnSceneLoadEndHandlers    += fOnSceneLoadHandler;
				
		// Loading starts after subscribing, so the begin event reaches the bar.
		lGame.fLoadScene(defaultLoadLevelName);
	}
	
	protected virtual void OnDestroy() {
		
		tGame lGame = tGame.Instance;
		
		// The game singleton may already be gone when this object is destroyed, so unsubscribing
		// is skipped then.
		if (lGame != null) {
			lGame.OnSceneLoadBeginHandlers  -= fOnSceneLoadHandler;
			lGame.OnSceneLoadUpdateHandlers -= fOnSceneLoadHandler;
			lGame.OnSceneLoadEndHandlers    -= fOnSceneLoadHandler;						
		}
	}
	
	private void fOnSceneLoadHandler(object sender, tGame.tSceneLoadEventArgs args) {
		
		progressBar.sliderValue = args.Progress;
	}
}
