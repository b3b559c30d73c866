/*
 * Pauses the scene once the dialog starts; fOnClick opens a fixed external update page.
 */
using UnityEngine;

public class tForceUpdateDialog : MonoBehaviour
{
    private void Start()
    {
        tGame.Instance.fSetScenePaused( true ); 
    }

    private void fOnClick()
    {
        Application.OpenURL("https://itunes.apple.com/app/the-sleeping-prince/id0000000000?ls=1&mt=8");
    }
}
