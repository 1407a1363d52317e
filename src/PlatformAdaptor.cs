/*
 * A static front for platform-specific start-up and lifecycle hooks. NotifyApplicationStart must
 * come first because it creates the adaptor for the running platform. The other notifications do
 * nothing while no adaptor exists, which includes the time after NotifyApplicationQuit has cleared
 * it.
 */
using UnityEngine;


public class PlatformAdaptor
{
	private static IPlatformAdaptor _adaptor = null;
	
	public static void NotifyApplicationStart()
	{
		_adaptor = CreateAdaptor(Application.platform);
		if (_adaptor != null)
		{
			_adaptor.OnApplicationStart();
		}
	}

	public static void NotifyGameStart()
	{
		if (_adaptor != null)
		{
			_adaptor.OnGameStart();
		}
	}

	public static void NotifyGameRestart()
	{
		if (_adaptor != null)
		{
			_adaptor.OnGameRestart();
		}
	}
	
	public static void NotifyApplicationQuit()
	{
		if (_adaptor != null)
		{
			_adaptor.OnApplicationQuit();
		}
		_adaptor = null;
	}
	
	private static IPlatformAdaptor CreateAdaptor(RuntimePlatform platform)
	{
		IPlatformAdaptor adaptor = null;
		if (platform == RuntimePlatform.Android)
		{
			adaptor = new AndroidAdaptor();
		}
		else if (platform == RuntimePlatform.IPhonePlayer)
		{
			adaptor = new iOSAdaptor();
		}
		else
		{
			adaptor = new DefaultAdaptor();
		}
		
		return adaptor;
	}
}
