/*
 * Keeps a string-keyed dictionary of values and saves it under Application.persistentDataPath as
 * Base64-encoded UTF-8 JSON through MiniJSON. Integers are stored as long and floats as double,
 * the types MiniJSON produces when it parses numbers, so the getters unbox the same types after a
 * set or a load. Missing keys give an empty string, 0, 0f or false.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

// Wrapper on Json dictionary
public class tPersistentData 
{
	Dictionary<string, object> mData;
	
	public tPersistentData()
	{
		mData = new Dictionary<string, object>();
	}
	
	public void fClear()
	{
		mData = new Dictionary<string, object>( );
	}
	
	public string fGetString( string key )
	{
		object val;
		// Any stored type is turned into text, so an int set to 5 reads back as "5".
		if( mData.TryGetValue( key, out val ) )
		{
			return val.ToString();
		}
		
		return string.Empty;
	}
	
	public void fSetString( string key, string val )
	{
		mData[ key ] = val;
	}
	
	public int fGetInt( string key )
	{
		object val;
		if( mData.TryGetValue( key, out val ) )
		{
			// A value under this key that is not a long, such as a string or a double, makes the
			// cast throw InvalidCastException.
			return ( int ) (long) val;
		}
		return 0;
	}
	
	public void fSetInt( string key, int val )
	{
		long holder = val;
		mData[ key ] = holder;
	}
	
	public float fGetFloat( string key )
	{
		object val;
		if( mData.TryGetValue( key, out val ) )
		{
			return ( float ) (double) val;
		}
		return 0.0f;
	}
	
	public void fSetFloat( string key, float val )
	{
		double holder = val;
		mData[ key ] = holder;
	}
	
	public bool fGetBool( string key )
	{
		object val;
		if( mData.TryGetValue( key, out val ) )
		{
			return ( bool ) val;
		}
		return false;
	}
	
	public void fSetBool( string key, bool val )
	{
		mData[ key ] = val;
	}
	
	public string fGetData()
	{
		return MiniJSON.Json.Serialize( mData );	
	}
	
	/// <summary>
	/// Copies only the bool entries into a new dictionary, so changing the result leaves the stored
	/// data as it was.
	/// </summary>
	public Dictionary< string, bool > fGetBoolData()
	{
		Dictionary< string, bool > boolData = new Dictionary< string, bool >( );
		
		foreach( KeyValuePair< string, object > item in mData )
		{
			if( item.Value is bool )
			{
				boolData[ item.Key ] = ( bool )item.Value;
			}
		}
		
		return boolData;
	}
	
	public bool fSave( string filename )
	{
		string filePath = Application.persistentDataPath + Path.DirectorySeparatorChar + filename;
		
		bool returnValue = false;
		string data = fGetData();
		byte[] bytes = System.Text.Encoding.UTF8.GetBytes( data );
		// Convenience
		string base64String = System.Convert.ToBase64String( bytes );
		try
		{
			FileStream fileOut = File.Create( filePath ); // Throws
			// Base64 text is ASCII, so its character count equals its UTF-8 byte count, and the
			// whole string is written.
			fileOut.Write( System.Text.Encoding.UTF8.GetBytes ( base64String ), 0, base64String.Length );
			fileOut.Close();
			
			returnValue = true;
		}
		catch( Exception e )
		{
			// Now Debug for now
			Debug.Log( "tPersistentGameData: Save exception - " + e.Message );
			returnValue = false;
		}
		
		return returnValue;
	}
	
	public bool fLoad( string filename )
	{
		string filePath = Application.persistentDataPath + Path.DirectorySeparatorChar + filename;
		
		bool returnValue = false;
		if( File.Exists( filePath ) )
		{
			// Neither the file read nor the Base64 decode below is caught here, so an unreadable
			// file or bad content throws to the caller instead of returning false.
			string dataString = File.ReadAllText( filePath ); // throws
			
			if( dataString != null )
			{
				string jsonString = System.Text.Encoding.UTF8.GetString( System.Convert.FromBase64String( dataString ) );

				Dictionary<string, object> dict = MiniJSON.Json.Deserialize( jsonString ) as Dictionary<string, object>;
				// If the JSON is not an object, the data held before is kept and the method
				// returns false.
				if( dict != null )
				{
					mData = dict;
					returnValue = true;
				}
			}			
		}
		
		return returnValue;
	}
}
