using System.Collections;

/// <summary>
/// The requests about the player's dragon; the replies' data updates the dragon's row.
/// </summary>
public class DragonController
{
	/// <summary>
	/// Claims the rewards of reaching the dragon level.
	/// </summary>
	public void ClaimDragonLevelup(int level)
	{
		Hashtable param = new Hashtable();
		param["level"] = level;
		RequestManager.inst.SendRequest("Dragon:claimLevelUpReward", param, null, false);
	}

	public void RenameDragon(string name)
	{
		Hashtable param = new Hashtable();
		param["name"] = name;
		RequestManager.inst.SendRequest("Dragon:rename", param, null, true);
	}
}
