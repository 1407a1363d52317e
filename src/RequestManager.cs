using System;
using System.Collections;
using System.Collections.Generic;
using DB;
using UnityEngine;

/// <summary>
/// Calls the game server's API. An action "Class:method" is posted to the API address as
/// {class, method, params, token}; the reply is {ok, time, payload, data, msg}. The reply's data
/// goes to the database, and the callback gets whether ok was 1 and the payload. Observers of an
/// action hear of each of its replies.
/// </summary>
public class RequestManager
{
    /// <summary>
    /// How often a background load is sent again when the server cannot be reached.
    /// </summary>
    private const int LOADER_RETRY_TIMES = 3;

    private static RequestManager _inst;

    public static RequestManager inst
    {
        get
        {
            if (_inst == null)
            {
                _inst = new RequestManager();
            }
            return _inst;
        }
    }

    private readonly Dictionary<string, Action<string, bool>> _observers = new Dictionary<string, Action<string, bool>>();

    public void AddObserver(string action, Action<string, bool> callback)
    {
        Action<string, bool> current;
        _observers.TryGetValue(action, out current);
        _observers[action] = current + callback;
    }

    public void RemoveObserver(string action, Action<string, bool> callback)
    {
        Action<string, bool> current;
        if (_observers.TryGetValue(action, out current))
        {
            current -= callback;
            if (current == null)
            {
                _observers.Remove(action);
            }
            else
            {
                _observers[action] = current;
            }
        }
    }

    /// <summary>
    /// A call the player made; with blockScreen the screen takes no input until the reply.
    /// </summary>
    public void SendRequest(string action, Hashtable param, Action<bool, object> callback = null, bool blockScreen = true)
    {
        bool block = blockScreen && GameEngine.IsReady();
        if (block)
        {
            UI.UIManager.inst.ShowSystemBlocker("FullScreenWait");
        }
        Send(action, param, 0, false, (bool ok, object payload) =>
        {
            if (block)
            {
                UI.UIManager.inst.HideSystemBlocker("FullScreenWait");
            }
            if (callback != null)
            {
                callback(ok, payload);
            }
        });
    }

    /// <summary>
    /// Data loaded in the background. With retry it is sent again when the server cannot be
    /// reached; a priority load goes ahead of the loads waiting.
    /// </summary>
    public void SendLoader(string action, Hashtable param, Action<bool, object> callback, bool retry = false, bool priority = false)
    {
        Send(action, param, retry ? LOADER_RETRY_TIMES : 0, priority, callback);
    }

    private void Send(string action, Hashtable param, int retryTimes, bool priority, Action<bool, object> callback)
    {
        int split = action.IndexOf(':');
        Hashtable postData = new Hashtable();
        postData["class"] = split < 0 ? action : action.Substring(0, split);
        postData["method"] = split < 0 ? string.Empty : action.Substring(split + 1);
        postData["params"] = param != null ? param : new Hashtable();
        postData["token"] = NetApi.inst.Token;

        LoaderInfo info = new LoaderInfo();
        info.Action = action;
        info.Url = NetApi.inst.BuildApiUrl(string.Empty);
        info.PostData = postData;
        info.RetryTimes = retryTimes;

        LoaderBatch batch = LoaderManager.inst.PopBatch();
        batch.Add(info);
        batch.finishedEvent += (LoaderBatch b) => OnReply(info, callback);
        LoaderManager.inst.Add(batch, priority, false);
    }

    private void OnReply(LoaderInfo info, Action<bool, object> callback)
    {
        bool ok = false;
        object payload = null;
        if (info.ResData != null)
        {
            Hashtable reply = Utils.Json2Object(Encryptor.LoaderDecode(info), true) as Hashtable;
            if (reply != null)
            {
                ok = reply["ok"] != null && reply["ok"].ToString() == "1";
                payload = reply["payload"];
                if (reply["data"] != null)
                {
                    DBManager.inst.UpdateDatas(reply["data"]);
                }
                if (!ok)
                {
                    Debug.LogWarning("RequestManager: " + info.Action + " refused: " + reply["msg"]);
                }
            }
        }

        if (callback != null)
        {
            callback(ok, payload);
        }

        Action<string, bool> observers;
        if (_observers.TryGetValue(info.Action, out observers))
        {
            observers(info.Action, ok);
        }
    }
}
