/*
 * Describes one gate row from the gate table: its act, group, gate type, medal requirement, key
 * count, key-purchase offer and title, all held in read-only fields. fDeserialize turns one row
 * dictionary from tDataTable into a tGateDef. It requires the four enum columns and treats the
 * remaining columns as optional. ToString formats every field for logging.
 */
using System.Collections.Generic;

public class tGateDef
{
    /// <summary>
    /// Column names used as keys into the row dictionary; they must match the JSON keys exactly,
    /// including case.
    /// </summary>
    private static class Const
    {
        public const string cNameActId = "ActId";
        public const string cNameGroupId = "GroupId";
        public const string cNameGateType = "GateType";
        public const string cNameMedalType = "MedalType";
        public const string cNameMedalCount = "MedalCount";
        public const string cNameKeyCount = "KeyCount";
        public const string cNameOfferKeyPurchase = "OfferKeyPurchase";
        public const string cNameTitle = "Title";
    }

    public readonly tLevelStats.tActId ActId;
    public readonly tLevelStats.tGroupId GroupId;
    public readonly tLevelStats.tMedal MedalType;
    public readonly tGateTable.eGateType GateType;
    public readonly int MedalCount;
    public readonly int KeyCount;
    public readonly string OfferKeyPurchase;
    public readonly string Title;

    public tGateDef(tLevelStats.tActId actId, tLevelStats.tGroupId groupId, tGateTable.eGateType gateType,
                    tLevelStats.tMedal medalType, int medalCount, int keyCount, string offerKeyPurchase, string title)
    {
        ActId = actId;
        GroupId = groupId;
        GateType = gateType;
        MedalType = medalType;
        MedalCount = medalCount;
        KeyCount = keyCount;
        OfferKeyPurchase = offerKeyPurchase;
        Title = title;
    }

    /// <summary>
    /// True if the gate needs keys or offers a key purchase.
    /// </summary>
    public bool RequiresKey
    {
        get { return KeyCount > 0 || !string.IsNullOrEmpty(OfferKeyPurchase); }
    }

    public static tGateDef fDeserialize(Dictionary<string, object> jsonData)
    {
        // Each enum column is checked right after it is parsed and returns null on failure, so
        // success is still true whenever the next parse starts.
        bool success = true;

        tLevelStats.tActId actId;
        // The cast to string needs the key to be present and hold a string; the error branch
        // handles a value that fTryParseEnum rejects.
        success &= tParseHelper.fTryParseEnum<tLevelStats.tActId>((string)jsonData[Const.cNameActId], out actId);
        if (!success)
        {
            tGame.fError("Failed to find [" + Const.cNameActId + "] in the GateTable.");
            return null;
        }

        tLevelStats.tGroupId groupId;
        success &= tParseHelper.fTryParseEnum<tLevelStats.tGroupId>((string)jsonData[Const.cNameGroupId], out groupId);
        if (!success)
        {
            tGame.fError("Failed to find [" + Const.cNameGroupId + "] in the GateTable.");
            return null;
        }

        tGateTable.eGateType gateType;
        success &= tParseHelper.fTryParseEnum<tGateTable.eGateType>((string)jsonData[Const.cNameGateType], out gateType);
        if (!success)
        {
            tGame.fError("Failed to find [" + Const.cNameGateType + "] in the GateTable.");
            return null;
        }

        tLevelStats.tMedal medalType;
        success &= tParseHelper.fTryParseEnum<tLevelStats.tMedal>((string)jsonData[Const.cNameMedalType], out medalType);
        if (!success)
        {
            tGame.fError("Failed to find [" + Const.cNameMedalType + "] in the GateTable.");
            return null;
        }

        // Numbers read through MiniJSON arrive as long, so the optional counts are read as long
        // and narrowed to int in the constructor call.
        long medalCount;
        tParseHelper.fTryGet<long>(jsonData, Const.cNameMedalCount, out medalCount);

        long keyCount;
        tParseHelper.fTryGet<long>(jsonData, Const.cNameKeyCount, out keyCount);

        string offerKeyPurchase;
        tParseHelper.fTryGet<string>(jsonData, Const.cNameOfferKeyPurchase, out offerKeyPurchase);

        string title;
        tParseHelper.fTryGet<string>(jsonData, Const.cNameTitle, out title);

        // A null return, from here or from the checks above, is dropped by tGateTable.fAddGateDef,
        // so a bad row leaves no entry.
        tGateDef gateDef = new tGateDef(actId, groupId, gateType, medalType, (int)medalCount, (int)keyCount, offerKeyPurchase, title);
        return gateDef;
    }

    public override string ToString()
    {
        string result = string.Format("ActId: {0}, GroupId: {1}, GateType: {2}, Medal: {3}, MedalCount: {4}, KeyCount: {5}, OfferKeyPurchse: {6}, Title: {7}",
            ActId, GroupId, GateType, MedalType, MedalCount, KeyCount, OfferKeyPurchase, Title);
        return result;
    }
}
