/*
 * Holds inspector-set lists of tip localization keys and art sprite names and returns a random
 * entry from either list, trying to avoid the one passed as doNotPick.
 */
using UnityEngine;
using System.Collections.Generic;
 
public class DownloadTipsData : MonoBehaviour
{
	[SerializeField]
	private List<string> mTipLocKeys = new List<string>();
	[SerializeField]
	private List<string> mArtSpriteNames = new List<string>();
	
    public string fGetRandomTip(string doNotPick)
    {
        return fGetRandomString(doNotPick, mTipLocKeys);
    }
    
    public string fGetRandomArt( string doNotPick )
    {
        return fGetRandomString(doNotPick, mArtSpriteNames);
    }
	
    private string fGetRandomString( string doNotPick, List<string> stringList)
    {
    	// Expects a non-empty list, since the lookup uses whatever index Range returns.
    	int _index = UnityEngine.Random.Range(0, stringList.Count);
    	// Rerolls up to 10 times while the pick equals doNotPick, then returns it anyway, so a
    	// one-item list still returns its only entry.
    	for( int i = 10;
        	i > 0 && stringList[_index] == doNotPick;
            _index = UnityEngine.Random.Range(0, stringList.Count), --i )
        {        
        }
        
        return stringList[_index];
    }
}
