/*
 * Plain data record for one buff, read and written with XmlSerializer. Each public property maps
 * to an XML element named by one of the c...ID constants, so those constants must match the
 * element names in stored XML. It holds the buff kind, the scaled stat it targets, how its value
 * is applied, its duration, its tick rate and an effect path, and has no logic of its own.
 */
using System.Xml.Serialization;

/// <summary>
/// The POCO Data Structure holding all information for a buff item, as it will be stored
/// in xml.
/// </summary>
public class tBuff
{
    /// <summary>
    /// Element names used by the XmlElement attributes below; renaming one stops XML written under
    /// the old name from being read into that property.
    /// </summary>
    public const string cBuffTypeID = "BuffType";
    public const string cStatTypeID = "StatType";
    public const string cChangeTypeID ="ChangeType";
    public const string cValueID = "Value";
    public const string cDurationID = "Duration";
    public const string cTickRateID = "TickRate";
    public const string cFXPathID = "FXPath";

    /// <summary>
    /// XmlSerializer writes enum members by name, so renaming a member breaks stored XML while
    /// reordering members does not.
    /// </summary>
    public enum tBuffType
    {
        cBuff_None,
        cBuff_MagicRefill_20,
        cBuff_MagicRefill_100,
        cBuff_Slide,
        cBuff_Sticky,
        cBuff_Bounce,
		GemMagnet,
		cBuff_SpeedBoost,
        InfiniteMagic,
        EzTime,
    }

    public enum tChangeType
    {
        cChangeType_Add,
        cChangeType_Scalar,
        cChangeType_Value
    }

    //--------------------------------------------------------------------------
    private tBuffType mBuffType;
    /// <summary>
    /// The constructor is empty, so when an element is missing from the XML its field keeps the
    /// default: the first enum member, zero, or null.
    /// </summary>
    private tScalingStat.tStatType mStatType;
    private tChangeType mChangeType;
    private float mValue;
    private float mDuration;
    private float mTickRate;
    private string mFXPath;

    //--------------------------------------------------------------------------
    public tBuff()
    {

    }

    //--------------------------------------------------------------------------
    [XmlElement(cBuffTypeID)]
    public tBuffType BuffType
    {
        get { return mBuffType; }
        set { mBuffType = value; }
    }

    //--------------------------------------------------------------------------
    [XmlElement(cStatTypeID)]
    public tScalingStat.tStatType StatType
    {
        get { return mStatType; }
        set { mStatType = value; }
    }

    //--------------------------------------------------------------------------
    [XmlElement(cChangeTypeID)]
    public tChangeType ChangeType
    {
        get { return mChangeType; }
        set { mChangeType = value; }
    }

    //--------------------------------------------------------------------------
    [XmlElement(cValueID)]
    public float Value
    {
        get { return mValue; }
        set { mValue = value; }
    }

    //--------------------------------------------------------------------------
    [XmlElement(cDurationID)]
    public float Duration
    {
        get { return mDuration; }
        set { mDuration = value; }
    }

    //--------------------------------------------------------------------------
    [XmlElement(cTickRateID)]
    public float TickRate
    {
        get { return mTickRate; }
        set { mTickRate = value; }
    }

    //--------------------------------------------------------------------------
    [XmlElement(cFXPathID)]
    public string FXPath
    {
        get { return mFXPath; }
        set { mFXPath = value; }
    }
}
