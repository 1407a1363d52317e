/// <summary>
/// The build's channel defines. They come from the server channel of the packaged settings
/// (SettingReader): a define is on when the channel names it.
/// </summary>
public static class CustomDefine
{
	public enum ChannelEnum
	{
		Global,
		U8
	}

	public static ChannelEnum Channel
	{
		get { return IsU8Define() ? ChannelEnum.U8 : ChannelEnum.Global; }
	}

	public static string GetSeverChannel()
	{
		return SettingReader.Instance.GetServerChannel();
	}

	/// <summary>The store channel, e.g. "google".</summary>
	public static string GetChannel()
	{
		return SettingReader.Instance.GetIAPChannel();
	}

	public static bool IsHeroDefine()
	{
		return SettingReader.Instance.HasDefine("hero");
	}

	public static bool IsU8Define()
	{
		return SettingReader.Instance.HasDefine("u8");
	}

	public static bool IsSQWanPackage()
	{
		return SettingReader.Instance.HasDefine("sqwan");
	}

	public static bool IsMJ1Define()
	{
		return SettingReader.Instance.HasDefine("mj1");
	}

	public static bool IsT2T3Define()
	{
		return SettingReader.Instance.HasDefine("t2t3");
	}

	public static bool IsCNDefine()
	{
		return SettingReader.Instance.HasDefine("cn");
	}

	/// <summary>Any channel other than the global one.</summary>
	public static bool IsSpecialChannel()
	{
		string channel = GetSeverChannel();
		return !string.IsNullOrEmpty(channel) && channel != "global";
	}

	public static bool IsAccountUnbindUnLock()
	{
		return SettingReader.Instance.HasDefine("account_unbind");
	}

	public static bool IsReYunEnable()
	{
		return SettingReader.Instance.ModuleIsInclue("reyun");
	}

	public static bool IsiOSCNReYun()
	{
		return UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer && IsCNDefine() && IsReYunEnable();
	}

	public static bool IsProductionSDK()
	{
		return SettingReader.Instance.GetEnvironment() == "production";
	}

	/// <summary>The environment the build runs against ("sandbox", "production"): the key of the environment's app ids.</summary>
	public static string VNE
	{
		get { return SettingReader.Instance.GetEnvironment(); }
	}

	public static bool IsSandboxSDK()
	{
		return SettingReader.Instance.GetEnvironment() == "sandbox";
	}
}
