/*
 * Holds static callbacks for account creation, user info, game data and level data results. Each
 * one starts as an empty delegate, so callers can invoke it without a null check. Handlers hook in
 * by assigning to these fields or combining onto them.
 */
using UnityEngine;
using System;

public class tElvoTiaEvents
{
    /// <summary>
    /// Inside this class, this nested parameterless Action hides System.Action, while the
    /// two-argument Action&lt;,&gt; still resolves to System.Action&lt;T1,T2&gt;.
    /// </summary>
    public delegate void Action();
    public static tElvoTiaEvents.Action fOnAccountCreateSuccess = delegate(){};
    public static Action<int, string> fOnAccountCreateFailed = delegate(int arg1, string arg2){};

    public static Action fOnUserInfoSuccess = delegate() {  };
    public static Action<int, string> fOnUserInfoFailed = delegate(int arg1, string arg2) { };


    public static Action<string, long> fOnGameDataLoadSuccess = delegate(string a, long b) {  };
    public static Action<int,string> fOnGameDataLoadFailure = delegate(int a, string b) {  };

    public static Action fOnGameDataSaveSuccess = delegate() {  };
    public static Action<int, string> fOnGameDataSaveFailure = delegate(int a, string b) {  };

    public static Action fOnLevelDataSaveSuccess = delegate() {  };
    public static Action<int, string> fOnLevelDataSaveFailure = delegate(int a, string b) {  };

    public static Action<string, long> fOnLevelDataLoadSuccess = delegate(string a, long b) {  };
    public static Action<int, string> fOnLevelDataLoadFailure = delegate(int a, string b) {};
}
