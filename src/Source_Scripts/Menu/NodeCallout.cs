/*
 * Replaces the main texture of the content renderer's material. Using .material gives this
 * renderer its own material instance.
 */
using UnityEngine;

public class NodeCallout : MonoBehaviour
{
    [SerializeField]
    private MeshRenderer _balloonSprite;

    [SerializeField]
    private MeshRenderer _contentSprite;

    public void SetTexture(Texture texture)
    {
        _contentSprite.material.mainTexture = texture;
    }
}
