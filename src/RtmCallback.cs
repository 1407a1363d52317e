using Rtm;
using Rtm.Connection;
using Rtm.Rpc;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RtmCallback
{
    private static ObjectPool<Rtm_Auth> _rtm_auth_pool = new ObjectPool<Rtm_Auth>();
    private static ObjectPool<Rtm_Send> _rtm_send_pool = new ObjectPool<Rtm_Send>();
    private static ObjectPool<Rtm_Ping> _rtm_ping_pool = new ObjectPool<Rtm_Ping>();
    private static ObjectPool<Rtm_SendGroup> _rtm_sendgroup_pool = new ObjectPool<Rtm_SendGroup>();
    private static ObjectPool<Rtm_HistoryMsg> _rtm_historymsg_pool = new ObjectPool<Rtm_HistoryMsg>();
    private static ObjectPool<Rtm_UnreadMsg> _rtm_unreadmsg_pool = new ObjectPool<Rtm_UnreadMsg>();
    private static ObjectPool<Rtm_ClearUnread> _rtm_clearunread_pool = new ObjectPool<Rtm_ClearUnread>();
    private static ObjectPool<Rtm_CheckUnread> _rtm_checkunread_pool = new ObjectPool<Rtm_CheckUnread>();
    private static ObjectPool<Rtm_GetOnlineUsers> _rtm_getOnlineUsers_pool = new ObjectPool<Rtm_GetOnlineUsers>();
    public static int LastTimeMark = -1;

    /// <summary>
    /// push消息处理器
    /// </summary>
    public class Rtm_Process : RtmClientProcessor
    {
        private Action _connection_closed_callback;
        public Rtm_Process(Action func)
        {
            _connection_closed_callback = func;
        }
         
        public override void EventConnectionClosed()
        {
            MessageHub.inst.OnError("RTM", "EventConnectionClosed");
            if(_connection_closed_callback != null)
            {
                _connection_closed_callback();
            }
        }

        public override void KickedOut()
        {
            PushManager.inst.NotifyKickedOut();
        }

        public override void RecvMessage(long from, byte mtype, string message, long mid, int time)
        {
            if(mtype == 120)
            {
                return;
            }

            if (MessageFilter.CanDispatch(from, mid))
            {
                if(mtype == 90)
                {
                    RtmPushSystem._lastPushMsgContent = message;
                }
                RtmCallback.OnMessage(message);
            }
        }
        
        public override void RecvMessageGroup(long group_id, long from, byte mtype, string message, long mid, int time)
        {
            if(mtype == 120)
            {
                return;
            }

            if (MessageFilter.CanDispatch(from, mid))
            {
                RtmCallback.OnMessage(message);
            }
        }
        
        public override void RecvMessageBroadcast(long from, byte mtype, string message, long mid, int time)
        {
            if (mtype == 120)
            {
                return;
            }

            if (MessageFilter.CanDispatch(from, mid))
            {
                RtmCallback.OnMessage(message);
            }
        }
    }

    // 账号认证回调
    public class Rtm_Auth : RtmClientCallback
    {
        private Action<bool> _auth_callback;
        public Action<bool> Callback
        {
            set
            {
                _auth_callback = value;
            }
        }

        public Rtm_Auth()
        {
        }
        
        public override void AuthCallback(bool result)
        {
            if(_auth_callback != null)
                _auth_callback(result);
            _auth_callback = null;
            _rtm_auth_pool.Release(this);
        }
        
        public override void AuthException(RtmClientException e)
        {
            MessageHub.inst.OnError("RTM", string.Format("AuthException: {0}, {1}", e.Code.ToString(), e.Reason));
            var b = e.Code.ToString() == "8601";
            if (_auth_callback != null)
                _auth_callback(b);
            _auth_callback = null;
            _rtm_auth_pool.Release(this);
        }
    }
    
    // 发送消息回调
    public class Rtm_Send : RtmClientCallback
    {
        private Action<bool> _send_callback;
        public Action<bool> Callback
        {
            set
            {
                _send_callback = value;
            }
        }

        public Rtm_Send()
        {
        }

        public override void SendCallback(int result)
        {
            if(_send_callback != null)
                _send_callback(true);
            _send_callback = null;
            _rtm_send_pool.Release(this);
        }

        public override void SendException(RtmClientException e)
        {
            MessageHub.inst.OnError("RTM", string.Format("SendException: {0}, {1}", e.Code.ToString(), e.Reason));
            if (_send_callback != null)
                _send_callback(false);
            _send_callback = null;
            _rtm_send_pool.Release(this);
        }
    }
    
    // 发送群消息回调
    public class Rtm_SendGroup : RtmClientCallback
    {
        private Action<bool> _sendgroup_callback;
        public Action<bool> Callback
        {
            set
            {
                _sendgroup_callback = value;
            }
        }
        public Rtm_SendGroup() {
        }

        public override void SendGroupCallback(int result)
        {
            if (_sendgroup_callback != null)
                _sendgroup_callback(true);
            _sendgroup_callback = null;
            _rtm_sendgroup_pool.Release(this);
        }

        public override void SendGroupException(RtmClientException e) {
            MessageHub.inst.OnError("RTM", string.Format("SendGroupException: {0}, {1}", e.Code.ToString(), e.Reason));
            if (_sendgroup_callback != null)
                _sendgroup_callback(false);
            _sendgroup_callback = null;
            _rtm_sendgroup_pool.Release(this);
        }
    }
    
    // ping
    public class Rtm_Ping : RtmClientCallback
    {
        public Rtm_Ping() {
        }

        public override void PingCallback()
        {
            _rtm_ping_pool.Release(this);
        }

        public override void PingException(RtmClientException e) {
            MessageHub.inst.OnError("RTM", string.Format("PingException: {0}, {1}", e.Code.ToString(), e.Reason));
            _rtm_ping_pool.Release(this);
        }
    }

    // 查询离线消息
    public class Rtm_CheckUnread : RtmClientCallback
    {
        private Action<List<MsgParam>> _checkunread_callback;
        public Action<List<MsgParam>> Callback
        {
            set
            {
                _checkunread_callback = value;
            }
        }

        public Rtm_CheckUnread()
        {
        }
        
        public override void CheckUnreadCallback(List<MsgNum> result)
        {
            List<MsgParam> param = new List<MsgParam>(result.Count);
            for (int i = 0; i < result.Count; i ++)
            {
                MsgParam msg = new MsgParam();
                msg.From_xid = result[i].From_xid;         //消息发送者
                msg.Msg_type = result[i].Msg_type;         //消息类型
                msg.Num = result[i].Num;                   //消息数量
                msg.Offset = -1;
                param.Add(msg);
            }

            if (_checkunread_callback != null)
                _checkunread_callback(param);
            _checkunread_callback = null;
            _rtm_checkunread_pool.Release(this);
        }
        
        public override void CheckUnreadException(RtmClientException e)
        {
            MessageHub.inst.OnError("RTM", string.Format("CheckUnreadException: {0}, {1}", e.Code.ToString(), e.Reason));
            _checkunread_callback = null;
            _rtm_checkunread_pool.Release(this);
        }
    }
    
    // 清除某人的离线消息的回调
    public class Rtm_ClearUnread : RtmClientCallback
    {
        public Rtm_ClearUnread()
        {
        }

        public override void CheckUnreadCallback(List<MsgNum> result) 
        {
            _rtm_clearunread_pool.Release(this);
        }

        public override void CheckUnreadException(RtmClientException e) {
            MessageHub.inst.OnError("RTM", string.Format("ClearUnreadCallback: {0}, {1}", e.Code.ToString(), e.Reason));
            _rtm_clearunread_pool.Release(this);
        }
    }
    
    // 拉取离线消息
    public class Rtm_UnreadMsg : RtmClientCallback
    {
        public Rtm_UnreadMsg()
        {
        }

        public override void HistoryMsgCallback(MsgResult result)
        {
            MsgContent msgContent = null;
            for (int i = 0; i < result.Msgs.Count; i++)
            {
                msgContent = result.Msgs[i];
                if(msgContent.Mtype == 120)
                {
                    continue;
                }

                RtmCallback.OnMessage(msgContent.Body);
            }
            _rtm_unreadmsg_pool.Release(this);
        }


        public override void HistoryMsgException(RtmClientException e) {
            MessageHub.inst.OnError("RTM", string.Format("UnreadyMsgException: {0}, {1}", e.Code.ToString(), e.Reason));
            _rtm_unreadmsg_pool.Release(this);
        }
    }

    // 获取history_msg，先增加到result队列中，然后再在主线程派发
    public class Rtm_HistoryMsg : RtmClientCallback
    {
        private Action<MsgResult> _hostory_msg_callback;
        public Action<MsgResult> Callback
        {
            set
            {
                _hostory_msg_callback = value;
            }
        }
        public Rtm_HistoryMsg()
        {
        }

        /// <summary>
        /// 获取消息历史
        /// </summary>
        public override void HistoryMsgCallback(MsgResult result)
        {
            MessageHub.HistoryMsgReslut historyResult = new MessageHub.HistoryMsgReslut();
            historyResult.callback = _hostory_msg_callback;
            historyResult.param = result;
            MessageHub.inst.PushHistoryResult(historyResult);
            _hostory_msg_callback = null;
            _rtm_historymsg_pool.Release(this);
        }

        public override void HistoryMsgNewCallback(MsgResult result)
        {
            MessageHub.HistoryMsgReslut historyResult = new MessageHub.HistoryMsgReslut();
            historyResult.callback = _hostory_msg_callback;
            historyResult.param = result;
            MessageHub.inst.PushHistoryResult(historyResult);
            _hostory_msg_callback = null;
            _rtm_historymsg_pool.Release(this);
        }

        public override void HistoryMsgP2PCallback(MsgResult result)
        {
            MessageHub.HistoryMsgReslut historyResult = new MessageHub.HistoryMsgReslut();
            historyResult.callback = _hostory_msg_callback;
            historyResult.param = result;
            MessageHub.inst.PushHistoryResult(historyResult);
            _hostory_msg_callback = null;
            _rtm_historymsg_pool.Release(this);
        }

        public override void HistoryMsgException(RtmClientException e)
        {
            MessageHub.inst.OnError("RTM", string.Format("HistoryMsgException: {0}, {1}", e.Code.ToString(), e.Reason));
            _hostory_msg_callback = null;
            _rtm_historymsg_pool.Release(this);
        }
        
        public override void HistoryMsgNewException(RtmClientException e)
        {
            MessageHub.inst.OnError("RTM", string.Format("HistoryMsgNewException: {0}, {1}", e.Code.ToString(), e.Reason));
            _hostory_msg_callback = null;
            _rtm_historymsg_pool.Release(this);
        }

        public override void HistoryMsgP2PException(RtmClientException e)
        {
            MessageHub.inst.OnError("RTM", string.Format("HistoryMsgP2PException: {0}, {1}", e.Code.ToString(), e.Reason));
            _hostory_msg_callback = null;
            _rtm_historymsg_pool.Release(this);
        }
    }

    // 分页获取在线用户列表
    public class Rtm_GetOnlineUsers : RtmClientCallback
    {
        private Action<List<long>> _getOnlineUsers_callback;
        public Action<List<long>> Callback
        {
            set
            {
                _getOnlineUsers_callback = value;
            }
        }

        public Rtm_GetOnlineUsers()
        {
        }

        public override void GetOnlineUsersCallback(List<long> result)
        {
            if(_getOnlineUsers_callback != null)
                _getOnlineUsers_callback(result);
            _getOnlineUsers_callback = null;
            _rtm_getOnlineUsers_pool.Release(this);
        }

        public override void GetOnlineUsersException(RtmClientException e)
        {
            MessageHub.inst.OnError("RTM", string.Format("GetOnlineUsersException: {0}, {1}", e.Code.ToString(), e.Reason));
            _rtm_getOnlineUsers_pool.Release(this);
        }
    }

    /// <summary>
    /// 从队列中取出空闲客户端接口对象
    /// </summary>
    public static RtmClientCallback PopRtm_Auth(Action<bool> callback)
    {
        var auth = _rtm_auth_pool.Allocate();
        
        auth.Callback = callback;
        return auth;
    }

    /// <summary>
    /// 从队列中取出空闲客户端接口对象
    /// </summary>
    public static RtmClientCallback PopRtm_Send(Action<bool> callback)
    {
        var send = _rtm_send_pool.Allocate();

        send.Callback = callback;
        return send;
    }

    /// <summary>
    /// 从队列中取出空闲客户端接口对象
    /// </summary>
    public static RtmClientCallback PopRtm_SendGroup(Action<bool> callback)
    {
        var sendGroup = _rtm_sendgroup_pool.Allocate();
        
        sendGroup.Callback = callback;
        return sendGroup;
    }

    /// <summary>
    /// 从队列中取出空闲客户端接口对象
    /// </summary>
    public static RtmClientCallback PopRtm_Ping()
    {
        var ping = _rtm_ping_pool.Allocate();
        
        return ping;
    }
    
    /// <summary>
    /// 从队列中取出空闲客户端接口对象
    /// </summary>
    public static RtmClientCallback PopRtm_ClearUnread()
    {
        var clearUnread = _rtm_clearunread_pool.Allocate();
        return clearUnread;
    }

    /// <summary>
    /// 从队列中取出空闲客户端接口对象
    /// </summary>
    public static RtmClientCallback PopRtm_CheckUnread(Action<List<MsgParam>> callback)
    {
        var checkUnread = _rtm_checkunread_pool.Allocate();
        checkUnread.Callback = callback;
        return checkUnread;
    }

    /// <summary>
    /// 从队列中取出空闲客户端接口对象
    /// </summary>
    public static RtmClientCallback PopRtm_UnreadMsg()
    {
        var unreadMsg = _rtm_unreadmsg_pool.Allocate();
        return unreadMsg;
    }

    /// <summary>
    /// 从队列中取出空闲客户端接口对象
    /// </summary>
    public static RtmClientCallback PopRtm_HistoryMsg(Action<MsgResult> callback)
    {
        var historyMsg = _rtm_historymsg_pool.Allocate();

        historyMsg.Callback = callback;
        return historyMsg;
    }
    /// <summary>
    /// 从队列中取出空闲客户端接口对象
    /// </summary>
    public static RtmClientCallback PopRtm_GetOnlineUsers(Action<List<long>> callback)
    {
        var getOnlineUsers = _rtm_getOnlineUsers_pool.Allocate();

        getOnlineUsers.Callback = callback;
        return getOnlineUsers;
    }
    /// <summary>
    /// 消息派发
    /// </summary>
    /// <param name="message"></param>
    public static void OnMessage(string message)
    {
        if (message == null)
            return;

        var ht = Utils.Json2Object(message, true) as Hashtable;
        if (ht == null)
            return;

        var msgInfo = MessageHub.inst.PopMsgInfo();
        msgInfo.Message = message;
        if (ht.ContainsKey("cmd"))
        {
            msgInfo.Action = ht["cmd"].ToString();
        }

        if (ht.ContainsKey("time") && ht["time"] != null)
        {
            msgInfo.TimeStamp = long.Parse(ht["time"].ToString());
        }

        if (ht.ContainsKey("data"))
        {
            msgInfo.Data = ht["data"]; 
        }
        if (ht.ContainsKey("payload"))
        {
            msgInfo.Payload = ht["payload"];
        }
        MessageHub.inst.OnMessage(msgInfo);
    }
}
