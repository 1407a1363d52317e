using UnityEngine;

/// <summary>
/// The lifecycle hooks shared by every platform; AndroidAdaptor and iOSAdaptor build on it.
/// </summary>
public class DefaultAdaptor : IPlatformAdaptor
{
	public virtual int GetFrameRate()
	{
		return 30;
	}

	public virtual void OnApplicationStart()
	{
		Application.targetFrameRate = GetFrameRate();
	}

	public virtual void OnGameStart()
	{
	}

	public virtual void OnGameRestart()
	{
	}

	public virtual void OnApplicationQuit()
	{
	}
}
