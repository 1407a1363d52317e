/*
 * Routes analytics events to Firebase, the Facebook SDK and Adjust ids from settings, each behind
 * build and platform checks. Trace builds a record; while the Ixnelix SDK is not installed it
 * queues the record, and it flushes the queue in order on the first later call once the SDK is
 * installed. Send then logs each name once to Facebook and Adjust according to the type flags. The
 * constructor loads the Adjust id maps before the first-launch event, which depends on them.
 */
using System;
using System.Collections.Generic;
using Firebase.Analytics;

public class TrackEvent
{
    public const int TRACK_LEVEL = 15;
    public const int TRACK_LEVEL_10 = 10;
    public const int TRACK_LEVEL_8 = 8;
    public const int TRACK_LEVEL_6 = 6;
    public const int TRACK_LEVEL_5 = 5;

    public const int TRACK_LOGIN_DAY_7 = 7;
    public const int TRACK_LOGIN_DAY_2 = 1;

    static TrackEvent _instance = null;
    /// <summary>
    /// Lazily creates one instance on first read, without locking; that first read also runs the
    /// constructor's first-launch check.
    /// </summary>
    public static TrackEvent Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new TrackEvent();
            }
            return _instance;
        }
    }

    public struct FacebookEventNames
    {
        public const string STRONGHOLD_LEVEL = "Stronghold Level";
        public const string COMPLETED_TUTORIAL = "Completed Tutorial";
        public const string JOIN_ALLIANCE = "Join Group";
        public const string PURCHASE = "purchase";
    }

    public struct FireBaseEventNames
    {
        public const string STRONGHOLD_LEVEL = "stronghold_level";
        public const string COMPLETED_TUTORIAL = "completed_tutorial";
        public const string JOIN_ALLIANCE = "join_group";
        public const string PURCHASE = "purchase";
    }

    public struct Name
    {
        public const string JOIN_ALLIANCE = "join_alliance";
        public const string STRONGHOLD_LEVEL = "stronghold_level_15";
        public const string COMPLETED_TUTORIAL = "completed_tutorial";
        public const string PURCHASE = "purchase";
        public const string PAYING_USER = "paying_user";
        public const string FIRST_LAUNCH = "first_launch";
        public const string FIRST_PURCHASE = "first_purchase";
        public const string STRONGHOLD_LEVEL_10 = "stronghold_level_10";
        public const string STRONGHOLD_LEVEL_5 = "stronghold_level_5";
        public const string STRONGHOLD_LEVEL_6 = "stronghold_level_6";
        public const string STRONGHOLD_LEVEL_8 = "stronghold_level_8";
        public const string PAYMENT_START = "payment_start";

        public const string LOGIN_2_DAY = "day_2_login";
        public const string LOGIN_7_DAY = "day_7_login";
    }

    /// <summary>
    /// These values act as bit flags in Send: Facebook is 1 and Adjust is 4, so a combined value of
    /// 5 would reach both.
    /// </summary>
    public enum Type
    {
        None        = 0,
        Facebook    = 1,
        Adjust      = 4,
    }

    class EventTrackData
    {
        public string eventName;
        public Type type;
        public Dictionary<string, string> param;

        public string GetContent()
        {
            return eventName;
        }
    }

    /// <summary>
    /// Maps from event names to Adjust event ids for each platform; they stay empty unless settings
    /// were ready and Adjust was enabled at construction.
    /// </summary>
    Dictionary<string, string> _adjustEventsAndroid = new Dictionary<string, string>();
    Dictionary<string, string> _adjustEventsIOS = new Dictionary<string, string>();

    /// <summary>
    /// Events traced before the Ixnelix SDK is installed, kept in arrival order.
    /// </summary>
    Queue<EventTrackData> caches = new Queue<EventTrackData>();

    public TrackEvent()
    {
        // Without ready settings, or with Adjust disabled, the maps stay empty, so Adjust sends
        // and the first-launch id lookup find nothing.
        if (SettingReader.Instance.IsReady && SettingReader.Instance.AdjustEnable() == true)
        {
            _adjustEventsAndroid = SettingReader.Instance.GetAdjustAndroidEvents();
            _adjustEventsIOS = SettingReader.Instance.GetAdjustiOSEvents();
        }
        SendFirstLaunchEvent();
    }

    public void SetUserId()
    {
        if (SettingReader.Instance.FirebaseAdIsEnable() == true)
        {
            FirebaseProxy.Instance.SetUserData();
        }
    }

    public void TraceEventToFirebase(string eventName, params string[] param)
    {
        if (SettingReader.Instance.FirebaseAdIsEnable() == true)
        {
            FirebaseProxy.Instance.SendEvent(eventName, param);
        }
    }

    public void TraceEventToFB(string eventName, params string[] param)
    {
        // No Facebook event is logged when IsSQWanPackage or IsHeroDefine is true, in the editor,
        // or when IsCNDefine is true.
        if (CustomDefine.IsSQWanPackage() || CustomDefine.IsHeroDefine())
        {
            return;
        }
        if (UnityEngine.Application.isEditor)
        {
            return;
        }

        if (CustomDefine.IsCNDefine())
        {
            return;
        }
        Dictionary<string, object> paramDic = null;
        // param holds alternating keys and values, so ("level","15") becomes {level: "15"}; its
        // length must be even, or param[i + 1] runs past the end. A null or empty array sends no
        // parameters.
        if (param != null && param.Length > 0)
        {
            paramDic = new Dictionary<string, object>();
            for (int i = 0; i < param.Length; i += 2)
            {
                paramDic.Add(param[i], param[i + 1]);
            }
        }
        Facebook.Unity.FB.LogAppEvent(eventName, null, paramDic);
    }

    public void TracePurchaseToFB(float price, string curreny, Dictionary<string, object> param = null)
    {
        if (CustomDefine.IsSQWanPackage() || CustomDefine.IsHeroDefine())
        {
            return;
        }
        if (UnityEngine.Application.isEditor)
        {
            return;
        }
        if (CustomDefine.IsCNDefine())
        {
            return;
        }
        // Purchases are logged to Facebook only on Android.
        if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android)
        {
            Facebook.Unity.FB.LogPurchase(price, curreny, param);
        }
    }

    public void Trace(string eventName, Type type = Type.Facebook, params string[] datas)
    {
        if (CustomDefine.IsSQWanPackage() || CustomDefine.IsHeroDefine())
        {
            return;
        }
        // Type.None, the SQWan or Hero defines and the editor all drop the event before it is
        // queued.
        if (type == Type.None)
        {
            return;
        }
        if (UnityEngine.Application.isEditor)
        {
            return;
        }
        // datas is read as key/value pairs, the same way as in TraceEventToFB; the dictionary is
        // stored on the record, but Send logs only the event name.
        Dictionary<string, string> param = new Dictionary<string, string>();
        for (int i = 0; i < datas.Length; i += 2)
        {
            param.Add(datas[i], datas[i + 1]);
        }
        EventTrackData evnet = new EventTrackData();
        evnet.type = type;
        evnet.eventName = eventName;
        evnet.param = param;

        if (Ixnelix.IxnelixSdk.Instance.IsSdkInstalled())
        {
            // Queued events go out first, so the order of traces is kept.
            while( caches.Count > 0 )
            {
                Send(caches.Dequeue());
            }
            Send(evnet);
        }
        else
        {
            caches.Enqueue(evnet);
        }
    }

    private bool HadSend(string type)
    {
        return PlayerPrefsEx.HasUidKey(type);
    }

    public void SendFirstPurchase()
    {
        Trace(Name.FIRST_PURCHASE, Type.Adjust);
    }

    public void SendFirstLaunchEvent()
    {
        if (UnityEngine.Application.isEditor)
        {
            return;
        }

        // The flag is set before the id lookup, so a launch with no configured id still counts as
        // the first one and is not retried. Any non-Android platform uses the iOS map.
        if (PlayerPrefsEx.HasKey(Name.FIRST_LAUNCH) == false)
        {
            PlayerPrefsEx.SetInt(Name.FIRST_LAUNCH, 1);
            string adjustId = string.Empty;
            if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android)
            {
                if (false == _adjustEventsAndroid.ContainsKey(Name.FIRST_LAUNCH))
                {
                    return;
                }
                adjustId = _adjustEventsAndroid[Name.FIRST_LAUNCH];
            }
            else
            {
                if (false == _adjustEventsIOS.ContainsKey(Name.FIRST_LAUNCH))
                {
                    return;
                }
                adjustId = _adjustEventsIOS[Name.FIRST_LAUNCH];
            }
            if (string.IsNullOrEmpty(adjustId))
            {
                return;
            }
            AdjustProxy.Instance.TraceEvent(adjustId);
        }
    }

    private void Send( EventTrackData data )
    {

        // Skips names for which PlayerPrefsEx.HasUidKey is set; only the Adjust branch below sets
        // a uid key, after calling TraceEvent.
        if (HadSend(data.eventName))
        {
            return;
        }
        //指定输出到facebook
        if ((data.type & Type.Facebook) > 0)
        {
            Ixnelix.IxnelixFacebook.Instance.LogEvent(data.GetContent());
        }
        //指定输出到adjust
        if ((data.type & Type.Adjust) > 0)
        {
            string adjustId = string.Empty;
            if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android)
            {
                if (_adjustEventsAndroid.ContainsKey(data.eventName))
                {
                    adjustId = _adjustEventsAndroid[data.eventName];
                }
            }
            else
            {
                if (_adjustEventsIOS.ContainsKey(data.eventName))
                {
                    adjustId = _adjustEventsIOS[data.eventName];
                }
            }
            if (string.IsNullOrEmpty(adjustId) == false)
            {
                // An event that has an id still goes unsent and unmarked when
                // CustomDefine.IsiOSCNReYun() is true or when Adjust is disabled in settings.
                if (CustomDefine.IsiOSCNReYun())
                {
                    return;
                }
                if (!SettingReader.Instance.AdjustEnable())
                    return;
                
                AdjustProxy.Instance.TraceEvent(adjustId);
                PlayerPrefsEx.SetIntByUid(data.eventName, 1);
            }
        }
    }
}
