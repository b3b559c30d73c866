/*
 * At Start, turns objectToActivate off when levelConstraint is empty or equals the name of the
 * currently loaded level.
 */
using UnityEngine;

public class tCustom_DeactivateOnLevel : MonoBehaviour {
  public string levelConstraint;
    
  public GameObject objectToActivate;

  private void Start() {
    if (levelConstraint == string.Empty || levelConstraint == Application.loadedLevelName) {
      objectToActivate.SetActive(false);
    }
  }
}
