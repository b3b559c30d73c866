/*
 * Maps boosts to textures and power-ups to level entries by position in inspector lists. The order
 * of the power-up list defines which enum value each entry stands for: GetPowerUp turns a list
 * position into a tPowerUp.PowerUp, and GetPowerUpTexture turns that value back into a position.
 * Reordering the list therefore changes which texture and level belong to each power-up.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class LevelNodeData : MonoBehaviour
{
    #region Class Declarations
    [System.Serializable]
    public class LevelEntry
    {
        public tLevelStats.tActId     actId;
        public tLevelStats.tLevelId   levelId;
        public Texture                texture;

        /// <summary>
        /// Formats the act, level and texture, separated by tabs, for readable logging.
        /// </summary>
        public override string ToString()
        {
            return string.Format("[LevelNodeData: ActId: {0}\tLevelId: {1}\tTexture: {2}]",
                                 actId, levelId, texture);
        }
    }
    #endregion

    #region Member Variables
    [SerializeField]
    public List<Texture>    _boostSprites;

    [SerializeField]
    public List<LevelEntry> _powerUpData;

    [SerializeField]
    public Texture          _platinumMedalTexture;
    #endregion

    #region Properties
    public Texture PlatinumMedalTexture
    {
        get { return _platinumMedalTexture; }
    }

    #endregion

    #region Methods
    public Texture GetBoostTexture(PlayerBoost boost)
    {
        // Uses the enum's integer value as the list index. A value outside the list returns null
        // instead of throwing.
        int boostIdx = (int)boost;

        if (boostIdx < 0 || boostIdx >= _boostSprites.Count)
        {
            return null;
        }

        return _boostSprites[boostIdx];
    }

    public LevelEntry GetPowerUpEntry(tLevelStats.tActId actId, tLevelStats.tLevelId levelId)
    {
        // Returns the first entry matching both act and level, or null if none does.
        foreach (LevelEntry entry in _powerUpData)
        {
            if (entry.actId == actId && entry.levelId == levelId)
            {
                return entry;
            }
        }

        return null;
    }

    public tPowerUp.PowerUp? GetPowerUp(tLevelStats.tActId actId, tLevelStats.tLevelId levelId)
    {
        for (int entryIndex = 0; entryIndex < _powerUpData.Count; ++entryIndex)
        {
            LevelEntry entry = _powerUpData[entryIndex];

            if (entry.actId == actId && entry.levelId == levelId)
            {
                // The position in the list becomes the enum value. For example, a match at index 2
                // returns the PowerUp whose value is 2. No match gives null.
                return (tPowerUp.PowerUp)entryIndex;
            }
        }

        return null;
    }

    public Texture GetPowerUpTexture(tPowerUp.PowerUp powerUp)
    {
        int powerUpIdx = (int)powerUp;
        if (powerUpIdx < 0 || powerUpIdx >= _powerUpData.Count)
        {
            return null;
        }

        LevelEntry entry = _powerUpData[powerUpIdx];
        // A null slot in the serialized list yields null rather than a null dereference.
        if (entry == null)
        {
            return null;
        }

        return entry.texture;
    }
    #endregion
}
