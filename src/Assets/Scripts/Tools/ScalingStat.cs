/*
 * One XML-loaded stat row: a base value with bounds, plus an additive offset and a multiplier that
 * buffs change.
 */
using UnityEngine;
using System.Xml.Serialization;

public class tScalingStat 
{
	public const string cStatTypeID = "StatType";
	public const string cValueID = "Value";
	public const string cMaxID = "Max";
	public const string cMinID = "Min";

	[XmlElement( cStatTypeID )]
	public tStatType mStatType;
	
	[XmlElement( cValueID )]
	public float mValue;
	
	[XmlElement( cMinID )]
	public float mMin;
	
	[XmlElement( cMaxID )]
	public float mMax;
	
	public float mAdd;
	
	public float mScalar = 1.0f;

	/// <summary>
	/// Tables are sorted by this enum and indexed by its integer, so the order matters;
	/// cStat_NumStats only counts the entries.
	/// </summary>
	public enum tStatType
	{
		cStat_MagicMeter,
		cStat_MoveSpeed,
		cStat_MagneticPull,
		cStat_Slide,
		cStat_Stickiness,
		cStat_Bounciness,
        cStat_AirDistanceMagicBurnRate,
        cStat_HoldMagicBurnRate,
        cStat_ForceMagicBurnRate,
        cStat_MagicBurnRateScalar,
        cStat_EzTime,
		cStat_NumStats
	}
}
