using System;
using System.Collections.Generic;
using Rtm.Connection;

/// <summary>
/// A push backend as PushManager drives it: the connection of one user channel, messages to users
/// and groups, online users and message history. Results arrive through the callbacks.
/// </summary>
public interface IPushSystem
{
	/// <summary>True while the connection is open.</summary>
	bool ConnectionState { get; }

	/// <summary>Raised when connecting fails in a way retrying will not mend.</summary>
	event Action OnConsistentError;

	void Init(long userChannel);

	void Dispose();

	void DoConnect(List<long> ids, Action<bool> callback);

	void GroupJoin(long id, Action<bool> callback);

	void GroupLeave(long id, Action<bool> callback);

	void Send(long id, object msg, Action<bool> callback);

	void SendGroup(long id, object msg, Action<bool> callback);

	void PushGroup(long id, object msg, Action<bool> callback);

	void GetOnlineUsers(List<long> uid, Action<List<long>> callback);

	void HistoryMessage(long id, int num, long offset, Action<MsgResult> callback, byte mType);

	void GroupHistoryMessage(long id, int num, long offset, Action<MsgResult> callback, byte mType);

	void PersenalHistoryMessage(long id, int num, long offset, Action<MsgResult> callback);
}
