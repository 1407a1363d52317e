using System;
using UnityEngine;

/// <summary>
/// The battle speed button of the dragon knight fights: each click steps the game speed to the
/// next one the player's active VIP allows (1x, 2x with "dk_dungeon_speedup_2", 4x with
/// "dk_dungeon_speedup_4") and back to 1x, then calls callback. With Restore set, the speed goes
/// back to 1x when the button goes away.
/// </summary>
public class DragonKnightSpeedUpButton : MonoBehaviour
{
	public UILabel speedLabel;

	public bool Restore = true;

	public Action callback;

	private int _speed = 1;

	public void OnClick()
	{
		_speed = NextSpeed(_speed);
		Apply();
		if (callback != null)
			callback();
	}

	/// <summary>
	/// Back to normal speed.
	/// </summary>
	public void Reset()
	{
		_speed = 1;
		Apply();
	}

	void OnDisable()
	{
		if (Restore)
			Reset();
	}

	private static int NextSpeed(int speed)
	{
		VIP_Level_Info vip = PlayerData.inst.hostPlayer.VIPLevelInfo;
		if (vip == null || !PlayerData.inst.hostPlayer.VIPActive)
			return 1;
		if (speed < 2 && vip.ContainsPrivilege("dk_dungeon_speedup_2"))
			return 2;
		if (speed < 4 && vip.ContainsPrivilege("dk_dungeon_speedup_4"))
			return 4;
		return 1;
	}

	private void Apply()
	{
		Time.timeScale = _speed;
		if (speedLabel != null)
			speedLabel.text = "x" + _speed;
	}
}
