/*
 * Replaces this placeholder with a prince. On Start it instantiates the prefab at this object's
 * position and rotation, applies the player's selected prince version, copies this object's scale
 * and parent, then destroys itself.
 */
using UnityEngine;

public class tPlayerStart : MonoBehaviour
{
    const int cConquistadorNumber = 5;

    [SerializeField]
    GameObject mPrincePrefab;

    void
    Start()
    {
        GameObject princeGameObject = Instantiate( mPrincePrefab, transform.position, transform.rotation ) as GameObject;
        PrinceSwapTest ps = princeGameObject.GetComponentInChildren<PrinceSwapTest>();

        ps.fSetSelectedPrince(tGame.Instance.Player.PlayerState.Inventory.SelectedPrinceVersion);

        princeGameObject.transform.localScale = transform.localScale;
        princeGameObject.transform.parent = gameObject.transform.parent;
        Destroy( gameObject );
    } // Start()
} // class tPlayerStart : MonoBehaviour
