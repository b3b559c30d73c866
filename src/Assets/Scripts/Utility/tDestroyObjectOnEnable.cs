/*
 * Destroys the referenced object each time this component becomes enabled.
 */
using UnityEngine;

public class tDestroyObjectOnEnable : MonoBehaviour
{
    public GameObject _objectToDestroy;

    private void OnEnable()
    {
        Destroy(_objectToDestroy);
    }
}
