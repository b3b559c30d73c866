/*
 * Builds a two-level lookup of gate definitions, by act and then by group, from the
 * Tables/GateTable resource when constructed. Each row goes through tGateDef.fDeserialize. Rows
 * that fail are skipped, and a later row with the same act and group replaces the earlier one.
 */
using System;
using System.Collections.Generic;

public class tGateTable 
{
    public enum eGateType
    {
        Section,
        Act,
    };

    class tGateGroup
    {
        Dictionary<tLevelStats.tGroupId, tGateDef> mGateDef = new Dictionary<tLevelStats.tGroupId, tGateDef>();

        public tGateGroup()
        {
        }

        public void fAdd(tGateDef gateDef)
        {
            mGateDef[gateDef.GroupId] = gateDef;
        }

        public tGateDef fTryGet(tLevelStats.tGroupId groupId)
        {
            tGateDef result;
            mGateDef.TryGetValue(groupId, out result);
            return result;
        }
    };

    private Dictionary<tLevelStats.tActId, tGateGroup> mGateGroups = new Dictionary<tLevelStats.tActId, tGateGroup>();

    private const string cPathGateTable = "Tables/GateTable";

    public tGateTable()
    {
        fBuildGateDefs();
    }

    /// <summary>
    /// Returns null if either the act or the group within it has no gate, so callers must handle
    /// null.
    /// </summary>
    public tGateDef fTryGet(tLevelStats.tActId actId, tLevelStats.tGroupId groupId)
    {
        tGateGroup group;
        if (!mGateGroups.TryGetValue(actId, out group))
        {
            return null;
        }

        return group.fTryGet(groupId);
    }

    /// <summary>
    /// Creates an act's group lazily on its first definition, so only acts present in the data get
    /// an entry.
    /// </summary>
    private void fAddGateDef(tGateDef gateDef)
    {
        if (null == gateDef)
            return;

        tGateGroup gateGroup;
        if (!mGateGroups.TryGetValue(gateDef.ActId, out gateGroup))
        {
            gateGroup = new tGateGroup();
            mGateGroups[gateDef.ActId] = gateGroup;
        }

        gateGroup.fAdd(gateDef);
    }

    private void fBuildGateDefs()
    {
        tDataTable dataTable = new tDataTable(cPathGateTable);

        for (UInt32 iRow = 0; iRow < dataTable.RowCount; ++iRow)
        {
            tGateDef gateDef = tGateDef.fDeserialize(dataTable[iRow]);
            fAddGateDef(gateDef);
        }

        dataTable = null;
    }
}
