using UnityEngine;

// Custom script for setting the leaderboard framework within the leaderboard prefab

public class button_leaderboardActItem : MonoBehaviour {
	
	
	
	void Start() {
		
		GameObject framework = GameObject.FindGameObjectWithTag("MenuFrameworkLeaderboards");
		gameObject.GetComponent<tButtonMenuChange>().menuFramework = framework.GetComponent<tMenuFramework>();
		
	}
	
	
}
