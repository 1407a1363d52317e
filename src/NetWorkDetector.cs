using System;
using I2.Loc;
using UI;
using UnityEngine;

/// <summary>
/// Watches the connection to the push server and offers the player a retry, or a restart or quit,
/// when loading or the connection fails.
/// </summary>
public class NetWorkDetector
{
	public enum RestartErrorType
	{
		RTM,
		Loading,
		SDK,
		Logout_Start,
		Logout_Finish
	}

	private static NetWorkDetector _instance;

	private bool _isConnectionAvailable;
	private bool _monitoring;
	private bool _readyRestart;

	public static NetWorkDetector Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new NetWorkDetector();
			}
			return _instance;
		}
	}

	/// <summary>True once the push connection has reported its state at least once.</summary>
	public bool ConnectionInited { get; private set; }

	public bool IsConnectionAvailable
	{
		get { return _isConnectionAvailable; }
		set
		{
			ConnectionInited = true;
			bool lost = _isConnectionAvailable && !value;
			_isConnectionAvailable = value;
			if (lost && _monitoring)
			{
				RestartOrQuitGame(ScriptLocalization.Get("network_error_description", true), ScriptLocalization.Get("network_error_title", true));
			}
		}
	}

	public void StartMonitor()
	{
		_monitoring = true;
	}

	public void StopMonitor()
	{
		_monitoring = false;
	}

	/// <summary>Forgets the connection's state, so the next report counts as the first.</summary>
	public void ResetConnection()
	{
		ConnectionInited = false;
		_isConnectionAvailable = false;
	}

	/// <summary>True while a restart has been offered and not yet taken.</summary>
	public bool IsReadyRestart()
	{
		return _readyRestart;
	}

	/// <summary>title and description are text already localised, as every caller passes them.</summary>
	public void RetryTip(Action onRetry, string title, string description)
	{
		MessageBoxWith1Button.Parameter p = new MessageBoxWith1Button.Parameter();
		p.Title = title;
		p.Content = description;
		p.Okay = ScriptLocalization.Get("id_uppercase_okay", true);
		p.OkayCallback = onRetry;
		UIManager.inst.OpenPopup("MessageBoxWith1Button", p);
	}

	public void RestartOrQuitGame(string description, string title, Action onRestart = null)
	{
		_readyRestart = true;
		MessageBoxWith2Buttons.Parameter p = new MessageBoxWith2Buttons.Parameter();
		p.title = title;
		p.content = description;
		p.yes = ScriptLocalization.Get("id_uppercase_restart", true);
		p.no = ScriptLocalization.Get("id_uppercase_quit", true);
		p.yesCallback = () =>
		{
			_readyRestart = false;
			if (onRestart != null)
			{
				onRestart();
			}
			GameEngine.Instance.MarkRestartGame(GameEngine.LoadMode.Deep);
		};
		p.noCallback = () => GameEngine.Instance.QuitGame();
		UIManager.inst.OpenPopup("MessageBoxWith2Buttons", p);
	}

	/// <summary>Reports a forced restart to the monitoring service; here, the log.</summary>
	public void SendRestartGameError2RUM(RestartErrorType type, string tag, string message)
	{
		Debug.LogWarning("RUM restart error " + type + " " + tag + ": " + message);
	}

	/// <summary>Reports a failed channel login to the monitoring service; here, the log.</summary>
	public void Send37LoginError2RUM(string message)
	{
		Debug.LogWarning("RUM login error: " + message);
	}

	/// <summary>Sends an analytics event through the publisher SDK's BI channel.</summary>
	public void PushBI(string eventName, string data)
	{
		Ixnelix.IxnelixBi.Instance.TraceEvent(eventName, data);
	}
}
