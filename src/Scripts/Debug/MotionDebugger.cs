/*
 * Records finger motions, draws them for debugging and can replay the newest one. tMotionDebugger
 * receives press and drag messages and forwards them to a tPrinceLogic unless a replay is running.
 * On each press-down while Active, it wraps the prince's current tMotion in a tMotionVisualizer
 * and pushes it onto a stack. A visualizer adds a LineRenderer under the UI camera that traces the
 * motion's frame screen positions, and it can add finger-down and finger-up markers.
 * fSetupMotionDebugger creates the stack and sets the prince, so it must run before the other
 * calls. fReplayTop starts a replay of the top motion, and Update advances it until
 * fProgressMotion returns true.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class tMotionVisualizer
{
    LineRenderer mLineRenderer;
    public tMotion Motion { get; private set; }
    
    GameObject mFingerDownMarkerPrefab;
    GameObject mFingerUpMarkerPrefab;
    
    List< GameObject > mMarkers = new List<GameObject>();
    
    public tMotionVisualizer(LineRenderer lineRendererPrefab, GameObject downPrefab, GameObject upPrefab, tMotion motionToObserve)
    {
        // The line renderer is parented under UICamera.current, so construction depends on
        // UICamera.current being set.
        mLineRenderer = NGUITools.AddChild(UICamera.current.gameObject, lineRendererPrefab.gameObject).GetComponent< LineRenderer >();
        mLineRenderer.enabled = true;
		// Both ends of the line are drawn 0.01 units wide.
		mLineRenderer.SetWidth(0.01f, 0.01f);
        
        mFingerDownMarkerPrefab = downPrefab;
        mFingerUpMarkerPrefab = upPrefab;
        
        Motion = motionToObserve;
        
        fUpdateLines();
    }
 
    public void fDestroy()
    {
        foreach (GameObject go in mMarkers)
        {
            NGUITools.Destroy(go);
        } 
        // Clears the list so that a second fDestroy call finds no markers to destroy.
        mMarkers.Clear();
        NGUITools.Destroy(mLineRenderer);
    }

    public void fAddOnPress(bool pressed)
    {
        if (pressed)
        {
            fInstantiateMarker(mFingerDownMarkerPrefab);
        }
        else
        {
            fInstantiateMarker(mFingerUpMarkerPrefab);
        }
        fUpdateLines();
    }

    /// <summary>
    /// A drag only redraws the line from the motion's frames.
    /// </summary>
    public void fAddOnDrag(Vector2 delta, Vector3 worldDelta)
    {   
        fUpdateLines();
    }
    
    private Vector3 fScreenToWorldMaybe(Vector2 screen)
    {
        // Moves the origin to the screen centre to match local positions under the UI camera. For
        // example, on an 800x600 screen a touch at (500, 200) maps to (100, -100, 0).
        return new Vector3(screen.x - Screen.width/2f, screen.y - Screen.height/2f, 0);
    }

    private void fInstantiateMarker(GameObject markerPrefab)
    {
        GameObject markerClone = NGUITools.AddChild(UICamera.current.gameObject, markerPrefab);
        // Markers are scaled to 20 by 20 local units.
        markerClone.transform.localScale = new Vector3(20, 20, 1);
        markerClone.transform.localPosition = fScreenToWorldMaybe(UICamera.lastTouchPosition);
        mMarkers.Add(markerClone);
    }

    private void fUpdateLines()
    {
        if (Motion == null)
        {
            return;
        }
        
        // The vertex count matches the frame count, and every frame is redrawn on each call, so
        // the line follows the motion as it grows.
        mLineRenderer.SetVertexCount(Motion.Frames.Count);
        for (int i = 0; i < Motion.Frames.Count; ++i)
        {
            Vector3 screenClick = Motion.Frames[i].ScreenPosition;
            
            Vector3 worldSpace = UICamera.current.gameObject.transform.TransformPoint(fScreenToWorldMaybe(screenClick));
            // z is fixed at 0.1 after the transform.
            worldSpace.z = 0.1f;
            mLineRenderer.SetPosition(i, worldSpace);
        }
    }
}

public class tMotionDebugger : MonoBehaviour 
{
    public bool Active { get; set; }
    public bool ReplayingMotion { get; private set; }

    LayerMask mNGUIMask;
    LineRenderer mLineRenderer;
    GameObject mFingerDownMarkerPrefab;
    GameObject mFingerUpMarkerPrefab;
    tPrinceLogic mPrinceToForwardTo;
    
    /// <summary>
    /// Recorded visualizers with the newest on top; replay, ToString and fRemoveLast act on the top
    /// entry.
    /// </summary>
    Stack<tMotionVisualizer> mRecordedMotions;
    /// <summary>
    /// Visualizer for the press in progress; null between presses.
    /// </summary>
    tMotionVisualizer mCurrent;
    
    public tMotionDebugger()
    {}

    public bool CurrentExists
    {
        get { return mCurrent != null; }
    }
    
    public void fSetupMotionDebugger(tPrinceLogic prince, LineRenderer debugLineRendererPrefab, GameObject downPrefab, GameObject dragPrefab, GameObject upPrefab)
    {
        mPrinceToForwardTo = prince;
        mRecordedMotions = new Stack<tMotionVisualizer>();
        
        mLineRenderer = debugLineRendererPrefab;
        mFingerDownMarkerPrefab = downPrefab;
        mFingerUpMarkerPrefab = upPrefab;
        ReplayingMotion = false;
        
        Active = true;
    }
        
    public override string ToString()
    {
        string debugString = string.Empty;
        
        if (mRecordedMotions.Count > 0)
        {
            // Only the newest motion is described; the string is empty when nothing is recorded.
            debugString += mRecordedMotions.Peek().Motion.ToString() + "\n";
        }
        return debugString;
    }
    
    /// <summary>
    /// Applies the top motion's current frame only while a replay is running.
    /// </summary>
    public void fCallMeInFixedUpdate()
    {
        if (!ReplayingMotion)
        {
            return;
        }
        
        mRecordedMotions.Peek().Motion.fApplyCurrentFrame();
    }
    
    public void fRemoveLast()
    {
        if (!Active)
        {
            return;
        }
        
        // Removes the newest recording and also destroys any press in progress.
        if (mRecordedMotions.Count > 0)
        {
            mRecordedMotions.Peek().fDestroy(); 
            mRecordedMotions.Pop();
        }
        if (mCurrent != null)
        {
            mCurrent.fDestroy();
        }
        
        mCurrent = null;
    }
    
    public void fRemoveAll()
    {
        // Unlike fRemoveLast, this runs even when the debugger is not Active.
        foreach (tMotionVisualizer go in mRecordedMotions)
        {
            go.fDestroy();
        }
        mRecordedMotions.Clear();
        mCurrent = null;
    }
    
    public void fReplayTop()
    {
        if (mRecordedMotions.Count == 0)
        {
            Debug.LogWarning("tMotionDebugger - attempting to replay with no motions.");
            return;
        }
        
        mRecordedMotions.Peek().Motion.fStartReplay();
        ReplayingMotion = true;
    }

    public void fClear()
    {
        // Unlike fRemoveAll, this drops the visualizers without destroying their lines or markers,
        // and leaves mCurrent as it is.
        mRecordedMotions.Clear();
    }
    
    void OnPress(bool isDown)
    {
        if (ReplayingMotion)
        {
            return;
        }
        
        // Input is forwarded even when the debugger is not Active; Active only controls recording.
        mPrinceToForwardTo.SendMessage("OnPress", isDown, SendMessageOptions.DontRequireReceiver);
        
        if (!Active)
        {
            return;
        }
     
        if (isDown)
        {
            // This check comes after the press is forwarded, so the motion the prince holds after
            // handling the press is the one recorded.
            if (mPrinceToForwardTo.CurrentMotion != null)
            {
                mCurrent = new tMotionVisualizer(mLineRenderer, mFingerDownMarkerPrefab, mFingerUpMarkerPrefab, mPrinceToForwardTo.CurrentMotion);
                mRecordedMotions.Push(mCurrent);
            }
        }
        else
        {
            if (mCurrent != null)
            {
                // Release only ends the current recording; its visualizer stays on the stack.
                mCurrent = null;
            }
        }
    }
    
    void OnDrag(Vector2 delta)
    {
        if (ReplayingMotion)
        {
            return;
        }
        
        mPrinceToForwardTo.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
    }

    void Update()
    {
        if (!ReplayingMotion)
        {
            return;
        }

        // An empty stack, for example after fRemoveAll during a replay, ends the replay.
        if (mRecordedMotions.Count == 0)
        {
            ReplayingMotion = false;
            return;
        }
        
        ReplayingMotion = false;
        // The replay continues while fProgressMotion returns false and stops once it returns true.
        if (mRecordedMotions.Peek().Motion.fProgressMotion(mPrinceToForwardTo))
        {
            ReplayingMotion = false;
        }
        else 
        {
            ReplayingMotion = true;
        }
    }
}
