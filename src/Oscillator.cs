using System;
using UnityEngine;

/// <summary>
/// The game's heartbeat: updateEvent every frame with the frame's time, secondEvent once a second
/// with the server time.
/// </summary>
public class Oscillator : MonoBehaviour
{
	private static Oscillator _instance;

	public Action<double> updateEvent;
	public Action<int> secondEvent;

	private float _nextSecond;

	public static Oscillator Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("Oscillator");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<Oscillator>();
			}
			return _instance;
		}
	}

	public static bool IsAvailable
	{
		get { return _instance != null; }
	}

	private void Update()
	{
		if (updateEvent != null)
		{
			updateEvent(Time.deltaTime);
		}
		if (Time.realtimeSinceStartup >= _nextSecond)
		{
			_nextSecond = Time.realtimeSinceStartup + 1f;
			if (secondEvent != null)
			{
				secondEvent(NetServerTime.inst.ServerTimestamp);
			}
		}
	}

	private void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}
}
