using System;
using System.Collections.Generic;
using Rtm;
using Rtm.Connection;

/// <summary>
/// The push backend over the RTM chat server: one client logged in as the user channel given to
/// Init, at the address of the gate manifest (NetApi.RTM_URL) with the token of the init reply
/// (NetApi.RtmToken). Keeps NetApi.RTM_Status up to date. Answers arrive on the main thread.
/// </summary>
public class RtmPushSystem : IPushSystem
{
	/// <summary>Message type of what Send and SendGroup carry.</summary>
	private const byte MTYPE_MESSAGE = 30;
	/// <summary>Message type of PushGroup's broadcasts; the processor keeps a one-to-one message of this type.</summary>
	private const byte MTYPE_PUSH = 90;

	/// <summary>The last one-to-one push message received.</summary>
	public static string _lastPushMsgContent;

	public event Action OnConsistentError;

	private RtmClient _client;

	public bool ConnectionState
	{
		get { return _client != null && _client.Status == RtmClientStatus.Connected; }
	}

	public void Init(long userChannel)
	{
		_client = new RtmClient(userChannel, new RtmCallback.Rtm_Process(OnConnectionClosed));
	}

	public void Dispose()
	{
		_client.Close();
		NetApi.inst.RTM_Status = NetApi.RTMSTATE.Disconnected;
	}

	/// <summary>
	/// Logs in anew. RTM delivers to the channel given to Init, so ids, which the push backends'
	/// interface carries, name no more channels here.
	/// </summary>
	public void DoConnect(List<long> ids, Action<bool> callback)
	{
		NetApi.inst.RTM_Status = NetApi.RTMSTATE.Connecting;
		_client.Login(NetApi.inst.RTM_URL, NetApi.inst.RtmToken, RtmCallback.PopRtm_Auth(ok => OnLogin(ok, callback)));
	}

	private void OnLogin(bool ok, Action<bool> callback)
	{
		switch (_client.Status)
		{
			case RtmClientStatus.Connected:
				NetApi.inst.RTM_Status = NetApi.RTMSTATE.Connected;
				break;
			case RtmClientStatus.AuthRefused:
				// The token stays refused however often the login is repeated.
				NetApi.inst.RTM_Status = NetApi.RTMSTATE.AuthFail;
				if (OnConsistentError != null)
				{
					OnConsistentError();
				}
				break;
			default:
				NetApi.inst.RTM_Status = NetApi.RTMSTATE.Disconnected;
				break;
		}
		callback(ok);
	}

	private void OnConnectionClosed()
	{
		NetApi.inst.RTM_Status = NetApi.RTMSTATE.Disconnected;
		PushManager.inst.NotifyDisconnect();
	}

	public void GroupJoin(long id, Action<bool> callback)
	{
		_client.JoinGroup(id, RtmCallback.PopRtm_Send(callback));
	}

	public void GroupLeave(long id, Action<bool> callback)
	{
		_client.LeaveGroup(id, RtmCallback.PopRtm_Send(callback));
	}

	public void Send(long id, object msg, Action<bool> callback)
	{
		_client.SendMessage(id, MTYPE_MESSAGE, Utils.Object2Json(msg), RtmCallback.PopRtm_Send(callback));
	}

	public void SendGroup(long id, object msg, Action<bool> callback)
	{
		_client.SendGroupMessage(id, MTYPE_MESSAGE, Utils.Object2Json(msg), RtmCallback.PopRtm_SendGroup(callback));
	}

	public void PushGroup(long id, object msg, Action<bool> callback)
	{
		_client.BroadcastGroupMessage(id, MTYPE_PUSH, Utils.Object2Json(msg), RtmCallback.PopRtm_SendGroup(callback));
	}

	public void GetOnlineUsers(List<long> uid, Action<List<long>> callback)
	{
		_client.GetOnlineUsers(uid, RtmCallback.PopRtm_GetOnlineUsers(callback));
	}

	/// <summary>Messages of type mType sent to the user id.</summary>
	public void HistoryMessage(long id, int num, long offset, Action<MsgResult> callback, byte mType)
	{
		_client.GetHistoryMsgNew(Param(id, num, offset, mType), RtmCallback.PopRtm_HistoryMsg(callback));
	}

	public void GroupHistoryMessage(long id, int num, long offset, Action<MsgResult> callback, byte mType)
	{
		_client.GetGroupHistoryMsg(Param(id, num, offset, mType), RtmCallback.PopRtm_HistoryMsg(callback));
	}

	/// <summary>The conversation with the user id.</summary>
	public void PersenalHistoryMessage(long id, int num, long offset, Action<MsgResult> callback)
	{
		_client.GetP2PHistoryMsg(Param(id, num, offset, 0), RtmCallback.PopRtm_HistoryMsg(callback));
	}

	private static MsgParam Param(long id, int num, long offset, byte mType)
	{
		MsgParam param = new MsgParam();
		param.From_xid = id;
		param.Msg_type = mType;
		param.Num = num;
		param.Offset = offset;
		return param;
	}
}
