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

	/// <summary>Seconds since 1970 on the device's own clock.</summary>
	public long LocalTimestamp
	{
		get { return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds; }
	}

	/// <summary>True when the server time (seconds since 1970) falls on the server's current UTC day.</summary>
	public bool IsToday(double time)
	{
		const double day = 24 * 60 * 60;
		return Math.Floor(time / day) == Math.Floor(UpdateTime / day);
	}

	/// <summary>Seconds left of the server's current UTC day: 86400 right at midnight.</summary>
	public int TodayLeftTimeUTC()
	{
		return 24 * 60 * 60 - ServerTimestamp % (24 * 60 * 60);
	}
}
