using System.Collections.Generic;
using UnityEngine;
using Quamebex;

/// <summary>
/// WARNING( ): if you add a new class here, add the Sig.DebugCommand to tGame.InternalAwake( ).  Search for AddDebugCommands
/// </summary>
public class tGameData : MonoBehaviour
{
	private const string mServerKey = "tGameData.Server";
	private const string mCustomServerKey = "tGameData.CustomServer";
	
	public enum eServer
	{
		QA,
		Production,
		Staging,
		Development,
		Custom
	}
	
	[SerializeField] public List<string> mFontResources;
	[SerializeField] public List<string> mFontReference_Key;
	[SerializeField] public List<string> mFontReference_Resource;
	
	/// <summary>
	/// Only support one language at a time.  Singleton pattern.
	/// </summary>
	private static tGameData mInstance = null;
	
	public static tGameData Instance
	{
		get { return mInstance; }
	}
	
	public static eServer Server
	{
		get
		{
			eServer defaultServer = eServer.QA;
			string defaultServerName = System.Enum.GetName(typeof(eServer), defaultServer);
			string serverName = PlayerPrefs.GetString( mServerKey, defaultServerName );
			return ( eServer ) System.Enum.Parse( typeof( eServer ), serverName );
		}
	}
	
	public static string CustomServer
	{
		get
		{
			return PlayerPrefs.GetString( mCustomServerKey, string.Empty );
		}
		set
		{
			PlayerPrefs.SetString( mCustomServerKey, value );
		}
	}
	
	/// <summary>
	/// Returns the language of the current UI, returns the default language if it has not been set.
	/// </summary>
	public string CurrentLanguage
	{
		get
		{
			if( mCurrentLanguage == null )
			{
				// Return the default language.
				CurrentLanguage = Localization.instance.currentLanguage;  // Sets "mCurrentLanguage", and returns "CurrentLanguage".
			}
			return mCurrentLanguage;
		}
		set
		{
			// Check to see if we are actually changing to a new language.
			if( mCurrentLanguage != value )
			{
				mCurrentLanguage = value;  // Don't recursively call this setter, mCurrentLanguage should be implicitly set by the localization system ONCE.
				
				// Sets "mCurrentFontObject".
				int index = mFontReference_Key.IndexOf( mCurrentLanguage );
				if( index >= 0 )
				{
					mCurrentFontObject = (GameObject)Resources.Load( mFontReference_Resource[ index ] );
				}
					
				// Sets "mCurrentLanguageFont".
				if( mCurrentFontObject != null )
				{
					mCurrentLanguageFont = mCurrentFontObject.GetComponent< UIFont >( );
				}
			}
		}
	}
	
	private string mCurrentLanguage;
	private GameObject mCurrentFontObject;
	private UIFont mCurrentLanguageFont;
	
	/// <summary>
	/// Gets the current UIFont associated with the current language.  Sets the current language if this has not been done yet - which
	/// means, this value can still be null, if Localization could not load a prefab containing a UIFont component.
	/// </summary>
	public UIFont CurrentLanguageFont
	{
		get
		{
			if( mCurrentLanguageFont == null )
			{
				// Set the basic font.
				CurrentLanguage = Localization.instance.currentLanguage;
			}
			return mCurrentLanguageFont;
		}
	}
	
	/// <summary>
	/// public property to get medaldata
	/// </summary>
	public MedalData MedalData
	{
		get { return mMedalData; }
	}
	
	/// <summary>
	/// public property to get gemClusterData
	/// </summary>
	public GemClusterData GemClusterData
	{
		get { return mGemClusterData; }
	}
	
	/// <summary>
	/// public property to get gateData
	/// </summary>
	public GateData GateData
	{
		get { return mGateData; }
	}
	
	/// <summary>
	/// public property to get rateAppData
	/// </summary>
	public RateAppData RateAppData
	{
		get { return mRateAppData; }
	}
	
	/// <summary>
	/// public property to get facebookData
	/// </summary>
	public FacebookData FacebookData
	{
		get { return mFacebookData; }
	}
	
	/// <summary>
	/// public property to get gemBagData
	/// </summary>
	public GemBagData GemBagData
	{
		get { return mGemBagData; }
	}
	
	/// <summary>
	/// public property to get DownloadTipsData
	/// </summary>
	public DownloadTipsData DownloadTipsData
	{
		get { return mDownloadTipsData; }
	}
	
	/// <summary>
	/// public property to get LevelNodeData
	/// </summary>
	public LevelNodeData LevelNodeData
	{
		get { return mLevelNodeData; }
	}
	
	/// <summary>
	/// Gives the current language Unity font object.  Can be called from Lua.
	/// </summary>
	/// <returns>
	/// The current language font.
	/// </returns>
	public UIFont GetCurrentLanguageFont( )
	{
		return CurrentLanguageFont;
	}
	
	// These must be serializable to support enum persistence in the inspector.
	
	[SerializeField]
	public MedalData mMedalData;
	
	[SerializeField]
	public GemClusterData mGemClusterData;
	
	[SerializeField]
	public GateData mGateData;
	
	[SerializeField]
	public RateAppData mRateAppData;
	
	[SerializeField]
	public FacebookData mFacebookData;
	
	[SerializeField]
	public GemBagData mGemBagData;
	
	[SerializeField]
	public DownloadTipsData mDownloadTipsData;
	
	[SerializeField]
	public LevelNodeData mLevelNodeData;
	
	public DebugData Debug = new DebugData( );
	public class DebugData
	{
		/// <summary>
		/// Display the red texture overlay warning when text overruns.
		/// </summary>
		public bool ShowTextOverrun 
		{
			get{ return false;}
			set{}
		}

	}

	void Awake( )
	{
		mInstance = this;
	}
}
