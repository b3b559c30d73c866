/*
 * On enable, loads the prefab named by panelToSpawn from Resources under Prefabs/Menus and places
 * it as a unit-scaled child at this position; on disable, destroys it and unloads unused assets.
 */
using UnityEngine;

public class panelLoader : MonoBehaviour {
	public string panelToSpawn = "Panel Name";
	GameObject spawnedObject;
	string panelPath;
	
	void OnEnable() {
		panelPath = "Prefabs/Menus/" + panelToSpawn;
		spawnedObject = (GameObject)Instantiate(Resources.Load(panelPath), transform.position, Quaternion.identity);
		spawnedObject.transform.parent = gameObject.transform;
		spawnedObject.transform.localScale = new Vector3(1,1,1);
	}
	
	void OnDisable() {
		Destroy(spawnedObject);
		Resources.UnloadUnusedAssets();
	}
}
