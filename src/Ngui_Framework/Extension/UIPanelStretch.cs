/*
 * Resizes the clip area of the panel on the same object each frame, in the editor as well as in
 * play, as a fraction of the UI camera's pixel size. Awake caches the panel, and Start finds a
 * camera for the object's layer if none is assigned and looks up the UIRoot in the parents. Update
 * then rewrites the clip size, but only when a style is set and a camera exists.
 */
using UnityEngine;

[RequireComponent( typeof( UIPanel ) )]
[ExecuteInEditMode]
public class UIPanelStretch : MonoBehaviour
{
    public enum tStyle
    {
        cNone       = 0,
        cHorizontal = 1,
        cVertical   = 2,
        cBoth       = 3
    }

    public tStyle mStyle = tStyle.cNone;

    [SerializeField]
    private Camera mUiCamera = null;

    /// <summary>
    /// Fractions of the camera width (x) and height (y) that the clip size is set to. With (1, 1)
    /// the clip size equals the full camera size.
    /// </summary>
    public Vector2 mRelativeSize = Vector2.one;

    private UIRoot mRoot = null;
    private UIPanel mPanel = null;

    private void Awake()
    {
        mPanel = GetComponent<UIPanel>();
    }

    private void Start()
    {
        if ( mUiCamera == null )
        {
            mUiCamera = NGUITools.FindCameraForLayer( gameObject.layer );
        }

        mRoot = NGUITools.FindInParents<UIRoot>( gameObject );
    }

    private void Update()
    {
        if ( mPanel == null )
        {
            return;
        }

        if ( mStyle != tStyle.cNone )
        {
            Rect r;

            if ( mUiCamera != null )
            {
                r = mUiCamera.pixelRect;
            }
            else
            {
                return;
            }

            float width  = r.width;
            float height = r.height;

            float pixelSizeAdjustment = mRoot != null ? mRoot.pixelSizeAdjustment : 1f;

            // mRoot cannot be null here, because a missing root gives an adjustment of exactly 1.
            // Example: a 960x640 camera with activeHeight 320 gives a scale of 0.5, so the size
            // becomes 480x320.
            if ( !Mathf.Approximately( pixelSizeAdjustment, 1f ) && (height > 1f) )
            {
                float scale = mRoot.activeHeight / height;
                width  *= scale;
                height *= scale;
            }

            // Only z and w, the clip width and height, are replaced; the x and y clip centre keeps
            // its current value.
            Vector4 v   = mPanel.clipRange;

            if ( mStyle == tStyle.cBoth || mStyle == tStyle.cHorizontal )
            {
                v.z = mRelativeSize.x * width;
            }

            if ( mStyle == tStyle.cBoth || mStyle == tStyle.cVertical )
            {
                v.w = mRelativeSize.y * height;
            }

            mPanel.clipRange = v;
        }
    }
}
