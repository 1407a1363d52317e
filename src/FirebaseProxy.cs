/*
 * Lazily created singleton that forwards analytics calls to Firebase Analytics. Initialize enables
 * collection once, and only if SettingReader reports Firebase enabled; until then every other
 * method returns at once. SetUserData, Login and SendEvent also recheck that setting before each
 * send.
 */
using UnityEngine;
using System.Collections.Generic;

using Firebase.Analytics;

public class FirebaseProxy
{
    static FirebaseProxy _instance = null;

    public static FirebaseProxy Instance
    {
        get
        {
            if (_instance == null)
                _instance = new FirebaseProxy();
            return _instance;
        }
    }

    private bool _init = false;

    public void Initialize()
    {
        if (!_init && SettingReader.Instance.FirebaseIsEnable())
        {
            FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);
            _init = true;
        }
    }

    public void SetUserData()
    {
        if (!_init || !SettingReader.Instance.FirebaseIsEnable())
            return;
        FirebaseAnalytics.SetUserId(AccountManager.Instance.IxnelixID);
    }

    public void Login()
    {
        if (!_init || !SettingReader.Instance.FirebaseIsEnable())
            return;
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLogin);
    }

    /// <summary>
    /// data is read as name/value pairs, so ("level","5","mode","pvp") gives two Parameters; an odd
    /// count makes data[i + 1] run past the end. With no pairs the event is logged bare.
    /// </summary>
    public void SendEvent(string eventName, params string[] data)
    {
        if (!_init)
            return;
        List<Parameter> list = new List<Parameter>();
        if (data != null)
        {
            for (int i = 0; i < data.Length; i+=2)
            {
                    Parameter par = new Parameter(data[i], data[i + 1]);
                    list.Add(par);
            }
        }

        if (SettingReader.Instance.FirebaseIsEnable())
        {
            if (list.Count > 0)
                FirebaseAnalytics.LogEvent(eventName, list.ToArray());
            else
                FirebaseAnalytics.LogEvent(eventName);
        }
    }
}
