using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Bridge to the U8 channel SDK, like HeroAndroidWrapper: calls go to the SDK's Java facade, and the
/// SDK answers by calling the public On* methods of this object's GameObject by name.
/// </summary>
public class U8Warpper : MonoBehaviour
{
    public class U8UserData
    {
        public string userID;
        public string token;
    }

    private static U8Warpper _instance;
    private AndroidJavaObject _javaObject;
    private U8UserData _userData;

    /// <summary>
    /// Raised after the SDK reports a successful login; UserData is set by then.
    /// </summary>
    public Action OnLoginSuc;

    public static U8Warpper Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("U8Warpper");
                UnityEngine.Object.DontDestroyOnLoad(go);
                _instance = go.AddComponent<U8Warpper>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Null until the SDK has reported a login.
    /// </summary>
    public U8UserData UserData
    {
        get { return _userData; }
    }

    protected AndroidJavaObject JavaObject
    {
        get
        {
            if (null == _javaObject)
            {
                _javaObject = new AndroidJavaObject(SettingReader.Instance.GetBundleID() + ".U8Facade");
            }
            return _javaObject;
        }
    }

    /// <summary>
    /// The U8 app id the SDK was set up with.
    /// </summary>
    public int GetAppId()
    {
        return JavaObject.Call<int>("getAppId");
    }

    /// <summary>
    /// The id of the U8 channel the build was packaged for.
    /// </summary>
    public int GetCurrChannel()
    {
        return JavaObject.Call<int>("getCurrChannel");
    }

    /// <summary>
    /// Starts a channel payment; the SDK answers by calling callbackMethod on the GameObject named
    /// callbackGameObject with the result.
    /// </summary>
    public void Pay(U8PayParams param, string callbackGameObject, string callbackMethod)
    {
        JavaObject.Call("pay", Utils.Object2Json(param), callbackGameObject, callbackMethod);
    }

    public void Login()
    {
        JavaObject.Call("login", gameObject.name);
    }

    /// <summary>
    /// Logs the player out of the channel account; true when the SDK did.
    /// </summary>
    public bool Logout()
    {
        bool success = JavaObject.Call<bool>("logout");
        if (success)
        {
            _userData = null;
        }
        return success;
    }

    /// <summary>
    /// SDK callback. jsonData holds the login result, {"userID": ..., "token": ...}.
    /// </summary>
    public void OnLoginResult(string jsonData)
    {
        Dictionary<string, object> dataMap = MiniJSON.Json.Deserialize(jsonData) as Dictionary<string, object>;
        if (dataMap == null || !dataMap.ContainsKey("userID") || dataMap["userID"] == null)
        {
            Debug.LogError("U8SDK: invalid login result " + jsonData);
            return;
        }
        U8UserData userData = new U8UserData();
        userData.userID = dataMap["userID"].ToString();
        if (dataMap.ContainsKey("token") && dataMap["token"] != null)
        {
            userData.token = dataMap["token"].ToString();
        }
        _userData = userData;

        if (OnLoginSuc != null)
        {
            OnLoginSuc();
        }
    }
}
