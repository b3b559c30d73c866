using UnityEngine;

public class DestroyObject : MonoBehaviour {
	
    public GameObject objectToDestroy;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void DestroyThis()
	{
		Destroy( objectToDestroy );
	}
}
