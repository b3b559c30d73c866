/*
 * Holds inspector-set gate styling (text and effect colours) and a list of entries that each tie
 * an act and group to a reward. It looks up the entry for a given act and group.
 */
using UnityEngine;
using System.Collections.Generic;

public class GateData : MonoBehaviour
{
    #region Class Declarations
    [System.Serializable]
    public class GateEntry
    {
        public tLevelStats.tActId _actId;
        public tLevelStats.tGroupId _groupId;
        /// <summary>
        /// Each entry starts with its own RewardData instance, so Reward is not null unless it is
        /// reassigned.
        /// </summary>
        public RewardData _reward = new RewardData();
        
        #region Properties
        public tLevelStats.tActId ActId
        {
            get { return _actId; }
        }
        
        public tLevelStats.tGroupId GroupId
        {
            get { return _groupId; }
        }
        
        public RewardData Reward
        {
            get { return _reward; }
        }

        #endregion
    }
    #endregion

    #region Member Variables
    [SerializeField]
    public Color _textColor;
    
    [SerializeField]
    public Color _effectColor;
    
    [SerializeField]
    public List<GateEntry> _gateEntries = new List<GateEntry>();
    #endregion

    #region Properties
    /// <summary>
    /// Returns the live list, so callers that add or remove entries change what GetGateEntry scans.
    /// </summary>
    public List<GateEntry> GateEntries
    {
        get { return _gateEntries; }
    }

    public Color TextColor
    {
        get { return _textColor; }
    }

    public Color EffectColor
    {
        get { return _effectColor; }
    }
    #endregion

    #region Methods
    /// <summary>
    /// Gets the gate entry for the specified actId and groupId.
    /// </summary>
    /// <returns>The gate entry.</returns>
    /// <param name="actId">Act identifier.</param>
    /// <param name="groupId">Group identifier.</param>
    public GateEntry GetGateEntry(tLevelStats.tActId actId, tLevelStats.tGroupId groupId)
    {
        // Linear scan in list order. If duplicates exist, the first matching act and group wins.
        foreach (GateEntry entry in _gateEntries)
        {
            if (entry.ActId == actId && entry.GroupId == groupId)
            {
                return entry;
            }
        }
        
        // No entry matched, so callers must handle a null result.
        return null;
    }
    #endregion
}
