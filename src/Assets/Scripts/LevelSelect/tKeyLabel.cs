/*
 * Shows or hides the key sprite's game object on request.
 */
using UnityEngine;

public class tKeyLabel : MonoBehaviour
{
    [SerializeField]
    private UISprite mSpriteKey;

    public void fShowKey(bool show)
    {
        mSpriteKey.gameObject.SetActive(show);
    }
}
