/*
 * MedalEntry stores per-medal display colours, gem and magic-refill rewards, and a localization
 * key for the reward name. MedalData keeps a list of these entries and returns the first one
 * matching a medal type.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class MedalEntry
{
    [SerializeField]
    public tLevelStats.tMedal _medalType;
    
    [SerializeField]
    public Color _textColor;
    
    [SerializeField]
    public Color _effectColor;
    
    [SerializeField]
    public int _gemReward;
    
    [SerializeField]
    public int _magicRefillReward;
    
    [SerializeField]
    public string _rewardName_LocalizationKey;
    
    #region Constructors
    /// <summary>
    /// Defaults the type to cNone. The other fields keep their defaults: zero for the rewards,
    /// transparent black for the colours and null for the key.
    /// </summary>
    public MedalEntry()
    {
        _medalType = tLevelStats.tMedal.cNone;
    }
    
    public MedalEntry(tLevelStats.tMedal medalType)
    {
        _medalType = medalType;
    }
    #endregion

    #region Properties
    public tLevelStats.tMedal MedalType
    {
        get { return _medalType; }
    }
    
    public Color TextColor
    {
        get { return _textColor; }
    }
    
    public Color EffectColor
    {
        get { return _effectColor; }
    }
    
    public int GemReward
    {
        get { return _gemReward; }
    }
    
    public int MagicRefillReward
    {
        get { return _magicRefillReward; }
    }
    
    /// <summary>
    /// Looks up the localization key on every read instead of caching the text.
    /// </summary>
    public string RewardName
    {
    	get { return Localization.Localize(_rewardName_LocalizationKey); }
    }
    #endregion
}

public class MedalData : MonoBehaviour
{
    #region Member Variables
    [SerializeField]
    private List<MedalEntry> _medalEntries;
    #endregion

    #region Properties
    /// <summary>
    /// Gets the medal entries.
    /// </summary>
    /// <value>The medal entries.</value>
    public List<MedalEntry> MedalEntries
    {
        get { return _medalEntries; }
    }
    #endregion

    #region Constructors
    /// <summary>
    /// Starts with an empty list so GetMedalEntry has something to scan before any entries are
    /// assigned.
    /// </summary>
    public MedalData()
    {
        _medalEntries = new List<MedalEntry>();
    }

    #endregion

    #region Methods
    /// <summary>
    /// Gets the specified medal entry.
    /// </summary>
    /// <returns>The medal entry.</returns>
    /// <param name="medalType">Medal type.</param>
    public MedalEntry GetMedalEntry(tLevelStats.tMedal medalType)
    {
        // Returns the first entry whose type matches, or null when none does. Later duplicates are
        // ignored.
        return _medalEntries.Where(e => e.MedalType == medalType).FirstOrDefault();
    }
    #endregion
}
