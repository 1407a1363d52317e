using UnityEngine;
using DB;

/// <summary>
/// Helpers about the player's own dragon knight.
/// </summary>
public static class DragonKnightUtils
{
	/// <summary>
	/// How many active skill slots the knight has open: the base count from the game settings plus
	/// the knight's bonuses. Without a knight none are open.
	/// </summary>
	public static int GetActiveSkillSlotCount()
	{
		DragonKnightData data = DBManager.inst.DB_DragonKnight.GetDragonKnightData(0L);
		if (data == null)
			return 0;
		int baseCount = (int)ConfigManager.inst.DB_GameConfig.GetLongValue("dragon_knight_active_skill_slot", 1);
		return data.GetFinalData("prop_dragon_knight_active_skill_slot_base_value", baseCount, "calc_dragon_knight_active_skill_slot");
	}

	/// <summary>
	/// The deepest dungeon floor the knight has reached; floors up to it can be raided.
	/// </summary>
	public static long MaxRaidLevel
	{
		get
		{
			DragonKnightData data = DBManager.inst.DB_DragonKnight.GetDragonKnightData(0L);
			return data == null ? 0 : data.MaxDungeonLevel;
		}
	}

	private const string GUARD_SKILL_PATH = "Prefab/DragonKnight/Objects/Guards/";

	/// <summary>
	/// Plays a guard's clip from its script (GUARD_SKILL_PATH + name): the script names the clip
	/// ("Take") and, per animation event of the clip, the actions to run; those are handed to the
	/// model's GuardEventReceiver before the clip starts. Without a script nothing plays.
	/// </summary>
	public static void UpdateAndPlay(string name, RoundPlayer player)
	{
		Animation animation = player.Animation;
		TextAsset script = AssetManager.Instance.HandyLoad(GUARD_SKILL_PATH + name, typeof(TextAsset)) as TextAsset;
		GuardSkill skill = GuardSkillParser.Parse(animation.gameObject, script);
		if (skill == null)
		{
			D.warn("[DragonKnightUtils]UpdateAndPlay: no guard skill script. name = {0}", name);
			return;
		}

		GuardEventReceiver receiver = animation.GetComponent<GuardEventReceiver>();
		if (receiver == null)
		{
			receiver = animation.gameObject.AddComponent<GuardEventReceiver>();
		}
		receiver.Player = player;
		for (int i = 0; i < skill.EventDataList.Count; i++)
		{
			GuardEventData eventData = skill.EventDataList[i];
			if (eventData.Actions != null)
			{
				receiver.SetEventData(eventData);
			}
		}
		animation.Play(skill.Take);
	}
}
