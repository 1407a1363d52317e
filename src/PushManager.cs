/*
 * Wraps one push-system object behind a lazily created shared instance. Init builds that object,
 * and every messaging call forwards to it only while it exists, doing nothing otherwise.
 * Connection results and kick-out notices only set flags. Oscillator's secondEvent runs
 * UpdateState, which raises the kick-out event, and flips NetWorkDetector's availability when the
 * pending connection flag differs from the last applied one. Dispose unhooks the tick and clears
 * the ids and callback that ReConnect reuses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PushManager
{
	#region IM Key
	private const string IM_PNB = "pnb";
	private const string IM_RTM = "rtm";
	#endregion

	#region 外部事件

	public event Action<bool> ConnectCallback;	
	public event Action ConsistentErrorCallback;
	public event Action OnKickedOutCallback;

	#endregion

	#region static

	static PushManager _instance;
	/// <summary>
	/// Created on first read; Dispose leaves it in place, so the same object can be initialised
	/// again.
	/// </summary>
	public static PushManager inst 
	{
		get 
		{
			if (_instance == null) 
			{
				_instance = new PushManager();
			}
			return _instance;
		}
	}

	#endregion

	#region handlers

	/// <summary>
	/// Copies the push system's state into the pending flag, which is false when there is no push
	/// system; NetWorkDetector sees it on the next tick.
	/// </summary>
	public void SyncConnectionState()
	{
		_tmpState = _pushSystem != null && _pushSystem.ConnectionState;
	}

	public void NotifyDisconnect()
	{
		_tmpState = false;
	}

	public void NotifyKickedOut()
	{
		isKitout = true;
	}

	#endregion

	#region public apis
	bool isKitout = false;
	/// <summary>
	/// Only a call made while no push system exists builds one and subscribes Process; later calls
	/// just clear the kick flag and ignore userChannel.
	/// </summary>
	public void Init (long userChannel)
	{
		isKitout = false;
		if(null == _pushSystem) {
			_pushSystem = new RtmPushSystem();

			if(null != _pushSystem) {
				_pushSystem.Init (userChannel);
				_pushSystem.OnConsistentError += HandleOnConsistentError;
				Oscillator.Instance.secondEvent += Process;
			}
		}
	}

	private void Process(int timestamp)
	{
		UpdateState();
	}

	/// <summary>
	/// Example: last applied true with pending false marks the network unavailable; false then true
	/// marks it available; equal values change nothing.
	/// </summary>
	private void UpdateState()
	{
		if (isKitout)
		{
			isKitout = false;
			if (OnKickedOutCallback != null)
			{
				OnKickedOutCallback();
			}
		}

		if (_connectState && !_tmpState)
		{
			NetWorkDetector.Instance.IsConnectionAvailable = false;
		}
		else if (!_connectState && _tmpState)
		{
			NetWorkDetector.Instance.IsConnectionAvailable = true;
		}
		_connectState = _tmpState;
	}

	public void Dispose()
	{
		if (Oscillator.IsAvailable)
		{
			Oscillator.Instance.secondEvent -= Process;
		}
		_sTime = 0;
		_connectCallback = null;

		_tmpState = false;
		_connectState = false;

		if (null != _pushSystem) {
			_pushSystem.OnConsistentError -= HandleOnConsistentError;

			_pushSystem.Dispose();
			_pushSystem = null;

		}

		if(null != _ids) {
			_ids.Clear ();
			_ids = null;
		}
	}
	/// <summary>
	/// Clearing both flags means a successful result is seen as a false-to-true change. Reuses the
	/// last DoConnect arguments, which are null after Dispose.
	/// </summary>
	public void ReConnect() {
		_tmpState = false;
		_connectState = false;
		DoConnect (_ids, _connectCallback);
	}

	public void ConnectFail() {
		if (ConnectCallback != null) {
			ConnectCallback.Invoke(false);
		}
	}

	public void DoConnect(List<long> ids, System.Action<bool> callback=null) {

		if(null != _pushSystem) {
			_ids = ids;
			_connectCallback = callback;
			// The lambda reads _connectCallback when the result arrives, so a later DoConnect's
			// callback receives an earlier call's result.
			_pushSystem.DoConnect(ids, (flag) => {
				_tmpState = flag;
				
				if(null != _connectCallback) {
					_connectCallback(flag);
				}
				if (ConnectCallback != null) {
					ConnectCallback.Invoke(flag);
				}
			});
		}

	}
	
	public void GroupJoin(long id, System.Action<bool> callback=null) {
		if(null != _pushSystem) {
			_pushSystem.GroupJoin (id, callback);
		}
	}
	
	public void GroupLeave(long id, System.Action<bool> callback=null) {
		if(null != _pushSystem) {
			_pushSystem.GroupLeave (id, callback);
		}
	}
	
	public void Send(string action,long id, object msg, System.Action<bool> callback=null) {
		if(null != _pushSystem) {
			_pushSystem.Send (id, MsgData(action, msg), callback);
		}
	}

	public void SendGroup(string action,long id, object msg, System.Action<bool> callback=null) {
		if(null != _pushSystem) {
			_pushSystem.SendGroup (id, MsgData(action, msg), callback);
		}
	}

	/// <summary>
	/// Unlike Send and SendGroup, msg goes out unwrapped and action is not passed on.
	/// </summary>
	public void PushGroup(string action,long id, object msg, System.Action<bool> callback=null) {
		if(null != _pushSystem) {
			_pushSystem.PushGroup (id, msg, callback);
		}
	}

	public void GetOnlineUsers(List<long> uid, System.Action<List<long>> callback) {
		if(null != _pushSystem) {
			_pushSystem.GetOnlineUsers (uid, callback);
		}
	}

	public void HistoryMessage(long id, int num, long offset, System.Action<Rtm.Connection.MsgResult> callback, byte mType) {
		if(null != _pushSystem) {
			_pushSystem.HistoryMessage (id, num, offset, callback, mType);
		}
	}

	public void GroupHistoryMessage(long id, int num, long offset, System.Action<Rtm.Connection.MsgResult> callback, byte mType) {
		if(null != _pushSystem) {
			_pushSystem.GroupHistoryMessage (id, num, offset, callback, mType);
		}
	}

	public void PersonalHistoryMessage(long id, int num, long offset, System.Action<Rtm.Connection.MsgResult> callback) {
		if(null != _pushSystem) {
			_pushSystem.PersenalHistoryMessage (id, num, offset, callback);
		}
	}

	#endregion
	
	#region inner use
	
	/// <summary>
	/// Example: action "chat" with msg m yields a table holding cmd "chat" and payload m.
	/// </summary>
	private object MsgData(string action, object msg) {
		
		Hashtable o = new Hashtable();
		o["cmd"] = action;
		o["payload"] = msg;
		
		return o;		
		
	}
	
	private void HandleOnConsistentError () {
		if(null != ConsistentErrorCallback) {
			ConsistentErrorCallback();
		}
	}
	#endregion
	
	#region FIELDS
	public const int RETRY_INTERVAL = 50;

	private int _sTime;
	private bool _connectState = false;
	/// <summary>
	/// Pending state written by callbacks; _connectState holds the value UpdateState last applied.
	/// </summary>
	private bool _tmpState = false;
	private List<long> _ids;
	private System.Action<bool> _connectCallback;
	
	private IPushSystem _pushSystem;
	#endregion
}
