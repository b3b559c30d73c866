/*
 * Spawns a short-lived text label that eases its position, scale and alpha from start to end
 * values and then removes itself. CreateObject builds a panel under the scene's tSceneScript, adds
 * a label child, and puts a FloatingText on that child holding the animation settings. Start
 * records the start time, and Update drives the easing each frame until the duration ends, then
 * destroys the panel and with it the label.
 */
using JalraRix;
using UnityEngine;

/// <summary>
/// Floating text.
/// </summary>
public class FloatingText : MonoBehaviour
{

    /// <summary>
    /// The text init params.
    /// </summary>
    public class TextParams
    {
        public string text;
        public UIFont  font;

        public Vector3 startScale;
        public Vector3 endScale;

        public Vector3 rotationMin;
        public Vector3 rotationMax;

        public Vector3 startPosition;
        public Vector3 endPosition;

        public Color   color;

        public UILabel.Effect effectStyle;
        public Color   effectColor;
        public Vector2 effectDistance;

        public Easing.Style easeStyle;

        public float   duration;
        public float   startAlpha;
        public float   endAlpha;
    }


    /// <summary>
    /// The panel is what moves, scales and fades; the label is only checked so the effect ends if
    /// it disappears.
    /// </summary>
    private UIPanel _panel;
    private UILabel _label;
    private float _duration;
    private float _startTime;

    private Vector3 _startScale;
    private Vector3 _endScale;
    private Vector3 _startPosition;
    private Vector3 _endPosition;
    private float   _startAlpha;
    private float   _endAlpha;
    /// <summary>
    /// Called as (elapsed time, start value, change, duration), with the same shape for alpha,
    /// position and scale.
    /// </summary>
    private Easing.EaseMethod _easeMethod;


    /// <summary>
    /// Create a specified object.
    /// </summary>
    public static UnityEngine.GameObject CreateObject( TextParams textParams )
    {
        // Without a tSceneScript in the scene, nothing is created and null is returned.
        tSceneScript tempSceneScript = (tSceneScript)FindObjectOfType(typeof(tSceneScript));
        if(!tempSceneScript)
            return null;
        
        var panelGo  = new UnityEngine.GameObject("Floating Text (Panel)");

        var panel   = panelGo.AddComponent<UIPanel>();

        var rotation = panelGo.transform.localEulerAngles;
        // Random z tilt between rotationMin.z and rotationMax.z, made negative half the time: with
        // min 5, max 15 and a roll of 10, the tilt is 10 or -10. Only the z components are used.
        rotation.z = UnityEngine.Random.Range(textParams.rotationMin.z, textParams.rotationMax.z);
        if (UnityEngine.Random.Range(0f, 1f) < 0.5f)
        {
            rotation.z *= -1f;
        }
        panelGo.transform.localEulerAngles = rotation;

        panelGo.transform.position = textParams.startPosition;
        // Parented after the world position is set, so Unity keeps that position; the scale set
        // next is local to the scene script.
        panelGo.transform.parent = tempSceneScript.transform;
        panelGo.transform.localScale = textParams.startScale;

        var labelGo = new UnityEngine.GameObject("Floating Text (UILabel)");
        labelGo.transform.parent = panelGo.transform;
        labelGo.transform.localPosition = Vector3.zero;
        labelGo.transform.localRotation = Quaternion.identity;
        labelGo.transform.localScale    = Vector3.one;

        var label = labelGo.AddComponent<UILabel>();
        label.text              = textParams.text;
        label.color             = textParams.color;
        label.font              = textParams.font;
        label.alpha             = textParams.startAlpha;
        label.effectColor       = textParams.effectColor;
        label.effectDistance    = textParams.effectDistance;
        label.effectStyle       = textParams.effectStyle;

        panel.Refresh();

        var fT = labelGo.AddComponent<FloatingText>();
        fT._panel = panel;
        fT._label = label;
        fT._duration = textParams.duration;
        // Both ends are stored 2 units lower in z than given, while the panel is first placed at
        // the unshifted start position.
        fT._startPosition = new Vector3(textParams.startPosition.x, textParams.startPosition.y, textParams.startPosition.z - 2);
        fT._endPosition   = new Vector3(textParams.endPosition.x, textParams.endPosition.y, textParams.endPosition.z - 2);
        fT._startAlpha    = textParams.startAlpha;
        fT._endAlpha      = textParams.endAlpha;
        fT._easeMethod    = Easing.GetEaseMethod( textParams.easeStyle );
        fT._startScale    = textParams.startScale;
        fT._endScale      = textParams.endScale;
           
        return labelGo;
    }

    private void Start()
    {
        Destroy(collider);

        _startTime = Time.time;
    }
    
    private void Update()
    {
        var tEnd = _startTime + _duration;

        // Destroying the panel also destroys this label child and this component, which ends the
        // updates.
        if ( _label == null || Time.time >= tEnd )
        {
            Destroy( _panel.gameObject );
        }
        else
        {
            // Elapsed time runs from 0 to _duration. For a linear style, t = 1 with a duration of
            // 2 puts each value at the midpoint between its start and end.
            var t = Time.time - _startTime;

            _panel.alpha = _easeMethod( t, _startAlpha, _endAlpha - _startAlpha, _duration);

            var cX = _easeMethod(t, _startPosition.x, _endPosition.x - _startPosition.x, _duration);
            var cY = _easeMethod(t, _startPosition.y, _endPosition.y - _startPosition.y, _duration);
            var cZ = _easeMethod(t, _startPosition.z, _endPosition.z - _startPosition.z, _duration);

            _panel.transform.position = new Vector3(cX, cY, cZ);

            var sX = _easeMethod(t, _startScale.x, _endScale.x - _startScale.x, _duration);
            var sY = _easeMethod(t, _startScale.y, _endScale.y - _startScale.y, _duration);

            // Only the x and y scale are eased; the z scale stays fixed at 1.
            _panel.transform.localScale = new Vector3(sX, sY, 1f);
        }
    }
}
