/*
 * Forwards HeroWrapper calls to a Java object through Unity's Android bridge and serializes order
 * and role info to JSON strings. The Java class name is the bundle ID plus ".LYHeroFacade". The
 * object is created on the first JavaObject access. Pay, EnterGame, CreateNewRole, RoleLevelUp and
 * the channel queries use the field directly, so an earlier call such as Init must have created
 * it.
 */
using UnityEngine;

public class HeroAndroidWrapper: HeroWrapper
{
	private AndroidJavaObject _javaObject;

	public HeroAndroidWrapper()
	{

	}

	protected AndroidJavaObject JavaObject
	{
		get
		{
			// Created once and then reused for every later call.
			if (null == _javaObject)
			{
				var bundleId = SettingReader.Instance.GetBundleID();
				_javaObject = new AndroidJavaObject(bundleId + ".LYHeroFacade");
			}
			return _javaObject;
		}
	}

	public override void Init()
	{
		JavaObject.Call("init");
	}

	public override void Login()
    {
		JavaObject.Call("login");
    }

	/// <summary>
	/// Does nothing on this platform.
	/// </summary>
	public override void SwitchAccount()
	{
	}

	public override void Logout()
    {
		JavaObject.Call("logout");
    }

	public override void Pay(HeroOrderInfo heroOrderInfo, HeroRoleInfo heroRoleInfo)
    {
        var orderInfoStr = Utils.Object2Json(heroOrderInfo);
        var roleInfoStr = Utils.Object2Json(heroRoleInfo);
		// Logs the order JSON before handing both strings to Java.
		Log("HeroAndroidWrapper call pay data: " + orderInfoStr);
        _javaObject.Call("pay", orderInfoStr, roleInfoStr);
    }

	public override void EnterGame(HeroRoleInfo heroRoleInfo)
    {
        var roleInfoStr = Utils.Object2Json(heroRoleInfo);
        _javaObject.Call("enterGame", roleInfoStr);
    }

	public override void CreateNewRole(HeroRoleInfo heroRoleInfo)
    {
        var roleInfoStr = Utils.Object2Json(heroRoleInfo);
        _javaObject.Call("createNewRole", roleInfoStr);
    }

	public override void RoleLevelUp(HeroRoleInfo heroRoleInfo)
    {
        var roleInfoStr = Utils.Object2Json(heroRoleInfo);
        _javaObject.Call("roleLevelUp", roleInfoStr);
    }

	public override void Exit()
	{
		JavaObject.Call("exit");
	}

	public override bool IsChannelHasExitDialog()
	{
		return _javaObject.Call<bool>("isChannelHasExitDialog");
	}

	public override string GetChannelName()
	{
		return _javaObject.Call<string>("getChannelName");
	}

	public override int GetChannelId()
	{
		return _javaObject.Call<int>("getChannelId");
	}
}
