/*
 * Per-object stat values are created from the shared table in Awake, with the magic meter seeded
 * from the player's magic amount in Start. Reads return the buffed value, writes clamp the base
 * value, and buff changes notify the object through "fOnStatUpdate".
 */
using Quamebex;
using System.Xml.Serialization;
using UnityEngine;


public class tStatsInstance : MonoBehaviour 
{
	public const string cOnStatUpdateMessage = "fOnStatUpdate";
	
	//--Members--
	
	private tStatTable			mStatTable;
	
	private tScalingStat[]		mStats;

	/// Unity Methods
	
	void Awake()
	{
		mStatTable = tGame.Instance.StatTable;		
		mStats = mStatTable.fCreateInstance();
	}
	
	void Start()
	{
		fSetStatValue( tScalingStat.tStatType.cStat_MagicMeter, tGame.Instance.Player.PlayerState.Stats.MagicAmount );
	}
	
	/// Public Methods
	
	public float fGetStatMax( tScalingStat.tStatType statType )
	{
		return fGetStat( statType ).mMax;
	}
	
	public float fGetStatMin( tScalingStat.tStatType statType )
	{
		return fGetStat( statType ).mMin;
	}
	
	public float fGetStatValue( tScalingStat.tStatType statType )
	{
		tScalingStat scalingStat = fGetStat( statType );
		
		// Value, scalar and offset combine before clamping; value 10, scalar 1.5 and add 2 give
		// 17, which a max of 15 cuts to 15.
		return Mathf.Clamp( scalingStat.mValue * scalingStat.mScalar + scalingStat.mAdd, scalingStat.mMin, scalingStat.mMax );
	}
	
	public void fSetStatValue( tScalingStat.tStatType statType, float newValue )
	{
		tScalingStat scalingStat = fGetStat( statType );
		
		scalingStat.mValue = Mathf.Clamp( newValue, scalingStat.mMin, scalingStat.mMax );
	}
	
	public void fUpdateStatValue( tScalingStat.tStatType statType, tBuff.tChangeType changeType, float deltaValue )
	{
		tScalingStat scalingStat = fGetStat( statType );
		
		if( changeType == tBuff.tChangeType.cChangeType_Value )
		{
			scalingStat.mValue = Mathf.Clamp( scalingStat.mValue + deltaValue, scalingStat.mMin, scalingStat.mMax );
		}
		else if( changeType == tBuff.tChangeType.cChangeType_Scalar )
		{
			// Scalar and offset changes are not clamped here; the bounds apply only when the value
			// is read.
			scalingStat.mScalar += deltaValue;
		}
		else if( changeType == tBuff.tChangeType.cChangeType_Add )
		{
			scalingStat.mAdd += deltaValue;
		}
		else
		{
			// An unknown change type returns before the update message is sent.
			return;
		}
		
		gameObject.SendMessage( cOnStatUpdateMessage, statType, SendMessageOptions.DontRequireReceiver );
	}
	
	/// Private Methods
	
	private tScalingStat fGetStat( tScalingStat.tStatType statType )
	{
		return mStats[ (int)statType ];
	}
}
