/*
 * A MonoBehaviour whose Awake hook currently does nothing at all.
 */
using UnityEngine;

public class tQualitySettings : MonoBehaviour
{
    private void Awake()
    {
    }
}
