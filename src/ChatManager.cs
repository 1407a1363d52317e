using System.Collections.Generic;

/// <summary>
/// The chat's connection: the player's push channel on the RTM server, opened through PushManager.
/// </summary>
public class ChatManager
{
	public void Init()
	{
		PushManager.inst.Init(PlayerData.inst.uid);
	}

	public void Connect()
	{
		PushManager.inst.DoConnect(new List<long> { PlayerData.inst.uid });
	}

	public void ReConnect()
	{
		PushManager.inst.ReConnect();
	}
}
