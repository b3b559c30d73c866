/*
 * Talks to an HTTP backend through Unity's WWW class. A single static instance picks a user id
 * (the Game Center id when authenticated, otherwise the device identifier), then sends user-info,
 * create-user, and save/load requests for two data keys, each finished by a coroutine run on the
 * caller's MonoBehaviour. Results go out through static tElvoTiaEvents callbacks, and progress
 * shows in the static State. fInitialize has to run before any request, since it sets the user id
 * and creates m_userInfo. Only a successful user-info or create reply fills m_userInfo.GUID, which
 * every save and load sends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using MiniJSON;


public class tElvoTia
{

    /// <summary>
    /// A save or load call sets State to the matching Active value, and its coroutine sets the
    /// Complete value once the request ends, whether it succeeded or not. The user-info and create
    /// coroutines never move State past their Query value.
    /// </summary>
    public enum tElvoTiaState
    {
        NotInitialized = 0,
        Intialized,
        UserInfoQuery,
        CreateUserQuery,
        GameDataSaveActive,
        GameDataSaveComplete,
        GameDataLoadActive,
        GameDataLoadComplete,
    }

    /// <summary>
    /// Built eagerly. The private constructor below keeps this the only instance.
    /// </summary>
    private static readonly tElvoTia _instance = new tElvoTia();

    public static tElvoTia Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// Read from PlayerPrefs on every request, with a built-in fallback, so changing the stored
    /// host affects later requests without restarting.
    /// </summary>
    private static string m_host
    {
        get
        {
            return PlayerPrefs.GetString("tElvoTia.Host", "192.168.1.144/ElvoTia");
        }
    }

    private static string m_protocol
    {
        get
        {
            return "http://";
        }
    }

    private static string m_userid;
    private static tElvoTiaState m_state = tElvoTiaState.NotInitialized;
    public static tElvoTiaState State
    {
        get
        {
            return m_state;
        }
    }

    class tUserInfo
    {
        public string GUID;
        public string UserId;
        public string DeviceId;
        public string DisplayName;
        public DateTime LastSeen;
    };

    tUserInfo m_userInfo;
    string m_displayName;

    tElvoTia()
    {
    }

    /// <summary>
    /// Replaces m_userInfo with an empty object, so any GUID from an earlier query is dropped until
    /// a new user-info or create reply arrives.
    /// </summary>
    public void fInitialize()
    {
        if (tGameCenter.fIsUserAuthenticated())
        {
            m_userid = Social.localUser.id;
            m_displayName = Social.localUser.userName;
        }
        else
        {
            m_userid = SystemInfo.deviceUniqueIdentifier;
            m_displayName = "default";
        }

        m_userInfo = new tUserInfo();

        m_state = tElvoTiaState.Intialized;
    }

   /// <summary>
   /// The user id is appended to the query string as is, without URL escaping.
   /// </summary>
   public void fGetUserInfo(MonoBehaviour requester)
   {
       string request = m_protocol + m_host + "/testdb/userinfo?userid=" + m_userid;
       WWW www = new WWW(request);
       m_state = tElvoTiaState.UserInfoQuery;
       requester.StartCoroutine(WaitForUserInfoRequest(www, requester));
   }

   /// <summary>
   /// Posts userid, name and duid as a JSON object. A successful reply fills m_userInfo exactly as
   /// the user-info query does.
   /// </summary>
   public void fCreateUser(MonoBehaviour requester)
   {
       string url = m_protocol + m_host  + "/testdb/createuser";
       System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding();

       Dictionary<string,object> jsonMessage = new Dictionary<string,object>();
       jsonMessage["userid"] = m_userid;
       jsonMessage["name"] = m_displayName;
       jsonMessage["duid"] = SystemInfo.deviceUniqueIdentifier;

       string jsonString = Json.Serialize(jsonMessage);

       // ASCIIEncoding yields one byte per character, so the Content-Length below, taken from the
       // string length, equals the byte count of postdata.
       byte[] postdata = encoding.GetBytes(jsonString);
       Dictionary<string, string> headers = new Dictionary<string, string>();
       headers.Add("Content-Type", "application/json");
       headers.Add("Content-Length", jsonString.Length.ToString());
       m_state = tElvoTiaState.CreateUserQuery;
       WWW www = new WWW(url, postdata, headers);
       requester.StartCoroutine(WaitForCreateRequest(www, requester));
   }

   /// <summary>
   /// Works the same way as fGameDataSave, but uses the leveldata endpoint and key, and passes true
   /// so the reply raises the level-data events.
   /// </summary>
   public void fLevelDataSave(string savedata, MonoBehaviour requester)
   {
       string url = m_protocol + m_host + "/testdb/leveldata";
       System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding();

       Dictionary<string, object> jsonMessage = new Dictionary<string, object>();
       // datasize is the UTF-8 byte count, not the character count. For example, "é" gives
       // datasize 2 while its string length is 1.
       byte[] dataBytes = System.Text.Encoding.UTF8.GetBytes(savedata);
       jsonMessage["guid"] = m_userInfo.GUID;
       jsonMessage["key"] = "leveldata";
       jsonMessage["data"] = System.Text.Encoding.UTF8.GetString(dataBytes);
       jsonMessage["datasize"] = dataBytes.Length;

       string jsonString = Json.Serialize(jsonMessage);

       byte[] postdata = encoding.GetBytes(jsonString);
       Dictionary<string, string> headers = new Dictionary<string, string>();
       headers.Add("Content-Type", "application/json");
       headers.Add("Content-Length", jsonString.Length.ToString());
       m_state = tElvoTiaState.GameDataSaveActive;
       WWW www = new WWW(url, postdata, headers);
       requester.StartCoroutine(WaitForGameDataSaveRequest(www, requester, true));
   }

   /// <summary>
   /// Sends the current GUID as a query parameter. Passing true routes the reply to the level-data
   /// load events.
   /// </summary>
   public void fLevelDataLoad(MonoBehaviour requester)
   {
       string url = m_protocol + m_host + "/testdb/leveldata?guid=" + m_userInfo.GUID;
       m_state = tElvoTiaState.GameDataLoadActive;
       WWW www = new WWW(url);
       requester.StartCoroutine(WaitForGameDataLoadRequest(www, requester, true));
   }

    public void fGameDataSave(string savedata, MonoBehaviour requester)
    {
        string url = m_protocol + m_host + "/testdb/gamedata";
        System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding();

        Dictionary<string,object> jsonMessage = new Dictionary<string,object>();
        byte[] dataBytes = System.Text.Encoding.UTF8.GetBytes(savedata);
        jsonMessage["guid"] = m_userInfo.GUID;
        jsonMessage["key"] = "gamedata";
        jsonMessage["data"] = System.Text.Encoding.UTF8.GetString(dataBytes);
        jsonMessage["datasize"] = dataBytes.Length;

        string jsonString = Json.Serialize(jsonMessage);

        byte[] postdata = encoding.GetBytes(jsonString);
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");
        headers.Add("Content-Length", jsonString.Length.ToString());
        m_state = tElvoTiaState.GameDataSaveActive;
        WWW www = new WWW(url, postdata, headers);
        requester.StartCoroutine(WaitForGameDataSaveRequest(www, requester));
    }

    public void fGameDataLoad(MonoBehaviour requester)
    {
        string url = m_protocol + m_host + "/testdb/gamedata?guid="+m_userInfo.GUID;
        m_state = tElvoTiaState.GameDataLoadActive;
        WWW www = new WWW(url);
        requester.StartCoroutine(WaitForGameDataLoadRequest(www, requester));
    }


    /// <summary>
    /// Splits the WWW error text at its first space. For example, "404 Not Found" gives status 404
    /// and message "Not Found". If the first token is not a number, status stays 0. If the text has
    /// no space, IndexOf returns -1 and Substring throws ArgumentOutOfRangeException.
    /// </summary>
    private void fParseError(string error, out int status, out string message)
    {
        string statusString = error.Substring(0, error.IndexOf(' '));
        string msg = error.Remove(0, error.IndexOf(' ')+1);
        status = 0;
        message=msg;
        int.TryParse(statusString, out status);
    }

    /// <summary>
    /// Resumes when the request finishes. On success it copies the reply fields into m_userInfo and
    /// raises the success event. If the reply does not deserialize to a JSON object, no event is
    /// raised at all. A lastseen value that DateTime.Parse rejects throws before the event.
    /// </summary>
    private IEnumerator WaitForUserInfoRequest(WWW request, MonoBehaviour requester)
    {
        yield return request;

        if (request.error == null)
        {
            Debug.Log("NetworkManager: Success :\n" + request.text);
            object jsonResponse = Json.Deserialize(request.text);
            IDictionary dict = jsonResponse as IDictionary;
            if (dict != null)
            {
                m_userInfo.GUID = (string)dict["guid"];
                m_userInfo.UserId = (string)dict["userid"];
                m_userInfo.DeviceId = (string)dict["duid"];
                m_userInfo.DisplayName = (string)dict["name"];
                m_userInfo.LastSeen = DateTime.Parse((string)dict["lastseen"]);
                tElvoTiaEvents.fOnUserInfoSuccess();
            }
        }
        else
        {
            int status;
            string msg;
            fParseError(request.error, out status, out msg);
            Debug.Log("NetworkManager: error " + request.error);
            tElvoTiaEvents.fOnUserInfoFailed(status, msg);
        }
    }

    /// <summary>
    /// Handles the reply the same way as WaitForUserInfoRequest, but raises the account-create
    /// events instead.
    /// </summary>
    private IEnumerator WaitForCreateRequest(WWW request, MonoBehaviour requester)
    {
        yield return request;

        if (request.error == null)
        {
            Debug.Log("NetworkManager: Success :\n" + request.text);
            object jsonResponse = Json.Deserialize(request.text);
            IDictionary dict = jsonResponse as IDictionary;
            if (dict != null)
            {
                m_userInfo.GUID = (string)dict["guid"];
                m_userInfo.UserId = (string)dict["userid"];
                m_userInfo.DeviceId = (string)dict["duid"];
                m_userInfo.DisplayName = (string)dict["name"];
                m_userInfo.LastSeen = DateTime.Parse((string)dict["lastseen"]);
                tElvoTiaEvents.fOnAccountCreateSuccess();
            }
        }
        else
        {
            int status;
            string msg;
            fParseError(request.error, out status, out msg);
            Debug.Log("NetworkManager: error " + request.error);
            tElvoTiaEvents.fOnAccountCreateFailed(status, msg);
        }
    }

    /// <summary>
    /// levelData chooses between the level-data and game-data events. The success event fires only
    /// when the returned guid equals the stored GUID. A mismatch or a reply that is not an object
    /// raises nothing, though State is already Complete.
    /// </summary>
    private IEnumerator WaitForGameDataSaveRequest(WWW request, MonoBehaviour requester, bool levelData = false)
    {
        yield return request;
        m_state = tElvoTiaState.GameDataSaveComplete;
        if (request.error == null)
        {
            Debug.Log("NetworkManager: Success :\n" + request.text);
            object response = Json.Deserialize(request.text);
            IDictionary dict = response as IDictionary;
            if (dict != null)
            {
                string guid = (string)dict["guid"];
                if (m_userInfo.GUID == guid)
                {
                    if (levelData) tElvoTiaEvents.fOnLevelDataSaveSuccess(); else tElvoTiaEvents.fOnGameDataSaveSuccess();
                }
            }
        }
        else
        {
            int status;
            string msg;
            fParseError(request.error, out status, out msg);
            Debug.Log("NetworkManager: error " + request.error);
            if (levelData) tElvoTiaEvents.fOnLevelDataSaveFailure(status, msg); else tElvoTiaEvents.fOnGameDataSaveFailure(status, msg);
        }
    }

    /// <summary>
    /// Passes the returned data and its size to the load events, but only when the reply's guid
    /// matches the stored GUID.
    /// </summary>
    private IEnumerator WaitForGameDataLoadRequest(WWW request, MonoBehaviour requester, bool levelData = false)
    {
        yield return request;
        m_state = tElvoTiaState.GameDataLoadComplete;
        if (request.error == null)
        {
            Debug.Log("NetworkManager: Success :\n" + request.text);
            object response = Json.Deserialize(request.text);
            IDictionary dict = response as IDictionary;
            if (dict != null)
            {
                string guid = (string)dict["guid"];
                if (m_userInfo.GUID == guid)
                {
                    string data = (string)dict["data"];
                    // Unboxing to long requires the deserializer to have produced a boxed long for
                    // datasize. A boxed int or double here would throw InvalidCastException.
                    long datasize = (long)dict["datasize"];
                    if (levelData) tElvoTiaEvents.fOnLevelDataLoadSuccess(data, datasize); else tElvoTiaEvents.fOnGameDataLoadSuccess(data, datasize);
                }
            }
        }
        else
        {
            int status;
            string msg;
            fParseError(request.error, out status, out msg);
            Debug.Log("NetworkManager: error " + request.error);
            if (levelData) tElvoTiaEvents.fOnLevelDataLoadFailure(status, msg); else tElvoTiaEvents.fOnGameDataLoadFailure(status, msg);
        }
    }


    /// <summary>
    /// Builds one log entry from all five fields, separated only by the padded labels.
    /// </summary>
    private void fDumpUserInfo()
    {
        string userinfo = "UserInfo: \n";
        userinfo+="     guid = " + m_userInfo.GUID;
        userinfo+="   userid = " + m_userInfo.UserId;
        userinfo+="     duid = " + m_userInfo.DeviceId;
        userinfo+="     name = " + m_userInfo.DisplayName;
        userinfo+=" lastseen = " + m_userInfo.LastSeen;
        Debug.Log(userinfo);
    }

}
