using UnityEngine;

public class GemBagData : MonoBehaviour {
	
    public int gemValue;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
