using System;
using UnityEngine;

/// <summary>
/// The server's clock: the time the server last told, run on by the local clock since then.
/// </summary>
public class NetServerTime
{
	private static NetServerTime _inst;

	private double _serverTime = (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
	private float _syncedAt;

	public static NetServerTime inst
	{
		get
		{
			if (_inst == null)
			{
				_inst = new NetServerTime();
			}
			return _inst;
		}
	}

	/// <summary>Seconds since 1970 on the server.</summary>
	public void SetServerTime(double seconds)
	{
		_serverTime = seconds;
		_syncedAt = Time.realtimeSinceStartup;
	}

	/// <summary>Starts running the server clock on from now.</summary>
	public void StartSyncTime()
	{
		_serverTime = _serverTime + (Time.realtimeSinceStartup - _syncedAt);
		_syncedAt = Time.realtimeSinceStartup;
	}

	/// <summary>Seconds since 1970 on the server, with the fraction.</summary>
	public double UpdateTime
	{
		get { return _serverTime + (Time.realtimeSinceStartup - _syncedAt); }
	}

	public int ServerTimestamp
	{
		get { return (int)UpdateTime; }
	}
}
