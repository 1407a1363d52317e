using System;
using System.Collections;
using System.Collections.Generic;
using Rtm.Connection;
using UnityEngine;

/// <summary>
/// The server's pushes. Each action ("payment_success", "suspect:checkOfflineAnswer"...) has a
/// port: handlers added to it get the payload of every push of that action, and it sends that
/// action's requests. Pushes and message history arrive on the chat connection's thread; they are
/// queued and handed out on the main thread, each frame.
/// </summary>
public class MessageHub
{
    /// <summary>
    /// One push: its action (cmd), server time, text, and its data (tables for the database) and
    /// payload (for the handlers).
    /// </summary>
    public class MsgInfo
    {
        public string Message;
        public string Action;
        public long TimeStamp;
        public object Data;
        public object Payload;

        public void Clear()
        {
            Message = null;
            Action = null;
            TimeStamp = 0;
            Data = null;
            Payload = null;
        }
    }

    /// <summary>
    /// A message history reply and the callback that waits for it.
    /// </summary>
    public class HistoryMsgReslut
    {
        public Action<MsgResult> callback;
        public MsgResult param;
    }

    private static MessageHub _inst;

    public static MessageHub inst
    {
        get
        {
            if (_inst == null)
                _inst = new MessageHub();
            return _inst;
        }
    }

    private Dictionary<string, HubPort> _ports = new Dictionary<string, HubPort>();
    private Queue<MsgInfo> _messages = new Queue<MsgInfo>();
    private Queue<HistoryMsgReslut> _histories = new Queue<HistoryMsgReslut>();
    private Stack<MsgInfo> _pool = new Stack<MsgInfo>();
    private bool _listening;

    public HubPort GetPortByAction(string action)
    {
        Listen();
        HubPort port;
        if (!_ports.TryGetValue(action, out port))
        {
            port = new HubPort(action);
            _ports.Add(action, port);
        }
        return port;
    }

    /// <summary>
    /// An empty MsgInfo to fill and hand to OnMessage; it goes back to the pool once handled.
    /// </summary>
    public MsgInfo PopMsgInfo()
    {
        lock (_pool)
        {
            return _pool.Count > 0 ? _pool.Pop() : new MsgInfo();
        }
    }

    /// <summary>
    /// Queues a push; may be called from any thread.
    /// </summary>
    public void OnMessage(MsgInfo msgInfo)
    {
        lock (_messages)
            _messages.Enqueue(msgInfo);
    }

    /// <summary>
    /// Queues a history reply for its callback; may be called from any thread.
    /// </summary>
    public void PushHistoryResult(HistoryMsgReslut result)
    {
        lock (_histories)
            _histories.Enqueue(result);
    }

    public void OnError(string source, string message)
    {
        Debug.LogWarning(string.Format("MessageHub: {0} error: {1}", source, message));
    }

    /// <summary>
    /// Starts handing out the queues each frame, from the main thread's first use of a port.
    /// </summary>
    private void Listen()
    {
        if (_listening)
            return;
        _listening = true;
        Oscillator.Instance.updateEvent += OnUpdate;
    }

    private void OnUpdate(double time)
    {
        while (true)
        {
            MsgInfo msgInfo;
            lock (_messages)
            {
                if (_messages.Count == 0)
                    break;
                msgInfo = _messages.Dequeue();
            }
            Dispatch(msgInfo);
        }

        while (true)
        {
            HistoryMsgReslut result;
            lock (_histories)
            {
                if (_histories.Count == 0)
                    break;
                result = _histories.Dequeue();
            }
            if (result.callback != null)
                result.callback(result.param);
        }
    }

    /// <summary>
    /// The push's data goes to the database first, so the handlers see it there.
    /// </summary>
    private void Dispatch(MsgInfo msgInfo)
    {
        if (msgInfo.Data != null)
            DB.DBManager.inst.UpdateDatas(msgInfo.Data);

        HubPort port;
        if (msgInfo.Action != null && _ports.TryGetValue(msgInfo.Action, out port))
            port.Dispatch(msgInfo.Payload);

        msgInfo.Clear();
        lock (_pool)
            _pool.Push(msgInfo);
    }
}

/// <summary>
/// The port of one action: handlers added to it get the payload of every push of that action
/// (for ports handed out by MessageHub.GetPortByAction), and it sends that action's requests.
/// </summary>
public class HubPort : Port
{
    private readonly string _action;
    private event Action<object> _handlers;

    public HubPort(string action)
    {
        _action = action;
    }

    public void AddEvent(Action<object> handler)
    {
        _handlers += handler;
    }

    public void RemoveEvent(Action<object> handler)
    {
        _handlers -= handler;
    }

    public void SendRequest(Hashtable param, Action<bool, object> callback = null, bool blockScreen = true)
    {
        RequestManager.inst.SendRequest(_action, param, callback, blockScreen);
    }

    public void SendLoader(Hashtable param, Action<bool, object> callback, bool retry = false, bool priority = false)
    {
        RequestManager.inst.SendLoader(_action, param, callback, retry, priority);
    }

    internal void Dispatch(object payload)
    {
        if (_handlers != null)
            _handlers(payload);
    }
}
