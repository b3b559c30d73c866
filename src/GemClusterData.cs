/*
 * Pure data component with no logic of its own. It exposes inspector-set gem cluster styles, a
 * font and animation values through read-only properties. The values are durations, a position
 * change, a rotation range, alpha and scale start and end values, and the time allowed between
 * pickups.
 */
using UnityEngine;
using System.Collections.Generic;

public class GemClusterData : MonoBehaviour
{
    #region Class Declarations
    /// <summary>
    /// One style option: a collect particle effect and audio clip, plus the localization key,
    /// colour, effect style, effect colour and effect offset for a label.
    /// </summary>
    [System.Serializable]
    public class GemClusterEntry
    {
        public ParticleSystem       collectFx;
        
        public AudioClip            collectAudioClip;
        
        public string               textLocalizationKey;
        
        public Color                textColor;
        
        public UILabel.Effect       effectStyle;
        
        public Color                effectColor;
        
        public Vector2              effectDistance;
    }
    #endregion

    #region Member Variables
    public List<GemClusterEntry>    _gemClusterStyles;

    public UIFont                   _font;

    public float                    _duration;

    public float                    _timeAllowedBetweenPickups;

    public Vector3                  _positionChange;

    /// <summary>
    /// Lower bound of the rotation range. RotationMax gives the upper bound, and nothing here
    /// checks that min is not above max.
    /// </summary>
    public float                    _rotationMin;

    public float                    _rotationMax;

    /// <summary>
    /// Alpha and scale come as start and end pairs that are read together.
    /// </summary>
    public float                    _alphaStart;

    public float                    _alphaEnd;

    public float                    _scaleStart;

    public float                    _scaleEnd;
    #endregion

    #region Properties
    /// <summary>
    /// Hands out the same list instance, so changes made by a caller affect this component's data.
    /// </summary>
    public List<GemClusterData.GemClusterEntry> GemClusterStyles
    {
        get { return _gemClusterStyles; }
    }
    
    public UIFont Font
    {
        get { return _font; }
    }
    
    public float Duration
    {
        get { return _duration; }
    }

    public Vector3 PositionChange
    {
        get { return _positionChange; }
    }
    
    public float RotationMin
    {
        get { return _rotationMin; }
    }
    
    public float RotationMax
    {
        get { return _rotationMax; }
    }
    
    public float AlphaStart
    {
        get { return _alphaStart; }
    }
    
    public float AlphaEnd
    {
        get { return _alphaEnd; }
    }
    
    public float ScaleStart
    {
        get { return _scaleStart; }
    }
    
    public float ScaleEnd
    {
        get { return _scaleEnd; }
    }

    public float TimeAllowedBetweenPickups
    {
        get { return _timeAllowedBetweenPickups; }
    }
    #endregion
}
