/*
 * Loads the stat rows from XML once, sorted by stat type, and hands out independent copies for
 * each object's stats.
 */
using System.Xml.Serialization;
using System;
using System.Collections.Generic;
using Quamebex;



public class tStatTable 
{
	public const string cResourcePath = "Tables/StatTable";

	private tScalingStat[] mStatTable;
	
    public void fInitialize()
	{
		fLoadStatDefs();
	}
	
	public tScalingStat[] fCreateInstance()
	{
		// Each row is copied field by field, so buffs changing one instance never touch the shared
		// table or other instances.
		tScalingStat[] stats = new tScalingStat[ mStatTable.Length ];
		
		for( int iIndex = 0; iIndex < stats.Length; iIndex++ )
		{
			stats[ iIndex ] = new tScalingStat();
			
			stats[ iIndex ].mStatType = mStatTable[ iIndex ].mStatType;
			stats[ iIndex ].mValue = mStatTable[ iIndex ].mValue;
			stats[ iIndex ].mMin = mStatTable[ iIndex ].mMin;
			stats[ iIndex ].mMax = mStatTable[ iIndex ].mMax;
			stats[ iIndex ].mAdd = mStatTable[ iIndex ].mAdd;
			stats[ iIndex ].mScalar = mStatTable[ iIndex ].mScalar;		
		}
		
		return stats;
	}
	
	/// Private Methods
	
	private void fLoadStatDefs()
	{
		List<tScalingStat> stats = tXmlSerializer.fXmlDeserializeType<List<tScalingStat>>( cResourcePath );
		
		if( stats != null )
		{
			// After sorting, a row's array index equals its tStatType value when each type appears
			// once, which is what tStatsInstance indexes by.
			stats.Sort( ( tScalingStat x, tScalingStat y ) => { return x.mStatType.CompareTo( y.mStatType ); } );

			mStatTable = stats.ToArray();
		}
		else
		{
			tLogger.fLogError( "tStatsContainer::fInitialize( ) - Could not deserialize stats table!" );
		}
	}
}
