using System.Collections.Generic;
using DB;

/// <summary>
/// One passive skill of the dragon knight. Skills come in stages: a stage's skills unlock at
/// unlock_level of the knight and grow with his level up to the stage's max_level. benefits are the
/// values of one level.
/// </summary>
public class DragonKnightSkillInfo
{
	public enum SkillState
	{
		LOCKED,
		UNLOCKED,
		MASTERED
	}

	public long internalId;

	[Config(Name = "id")]
	public string id;

	[Config(Name = "stage")]
	public int stage;

	[Config(Name = "unlock_level")]
	public int unlockLevel;

	[Config(Name = "max_level")]
	public int maxLevel;

	[Config(Name = "image")]
	public string image;

	[Config(Name = "loc_name_id")]
	public string locNameId;

	[Config(Name = "benefits", CustomParse = true, CustomType = typeof(Benefits))]
	public Benefits benefits = new Benefits();

	public string Name
	{
		get { return Utils.XLAT(locNameId); }
	}

	public string ImagePath
	{
		get { return "Texture/DragonKnight/Skills/" + image; }
	}

	public int CurrentStage
	{
		get { return stage; }
	}

	public int CurrentStageMaxLevel
	{
		get { return maxLevel; }
	}

	/// <summary>
	/// Locked below unlock_level of the knight, mastered from the stage's max level on. Without a
	/// knight every skill is locked.
	/// </summary>
	public SkillState CurrentState
	{
		get
		{
			DragonKnightData data = DBManager.inst.DB_DragonKnight.GetDragonKnightData(0L);
			int level = data == null ? 0 : data.Level;
			if (data == null || level < unlockLevel)
				return SkillState.LOCKED;
			if (level >= maxLevel)
				return SkillState.MASTERED;
			return SkillState.UNLOCKED;
		}
	}

	public string CurrentStateDesc
	{
		get
		{
			switch (CurrentState)
			{
				case SkillState.LOCKED:
					return Utils.XLAT("dragon_knight_skill_locked");
				case SkillState.MASTERED:
					return Utils.XLAT("dragon_knight_skill_mastered");
				default:
					return Utils.XLAT("dragon_knight_skill_unlocked");
			}
		}
	}
}

public class ConfigDragonKnightSkill : ConfigTable<DragonKnightSkillInfo>
{
	/// <summary>
	/// The skills of every stage, keyed by stage in ascending order; each list in internal id order.
	/// </summary>
	public Dictionary<int, List<DragonKnightSkillInfo>> GetDragonKnightAllStageInfo()
	{
		List<DragonKnightSkillInfo> rows = GetRows();
		List<int> stages = new List<int>();
		for (int i = 0; i < rows.Count; i++)
		{
			if (!stages.Contains(rows[i].stage))
				stages.Add(rows[i].stage);
		}
		stages.Sort();
		Dictionary<int, List<DragonKnightSkillInfo>> result = new Dictionary<int, List<DragonKnightSkillInfo>>();
		for (int i = 0; i < stages.Count; i++)
		{
			int stage = stages[i];
			result.Add(stage, rows.FindAll(info => info.stage == stage));
		}
		return result;
	}

	/// <summary>
	/// A stage is locked while any of its skills is; a stage with no skills counts as locked.
	/// </summary>
	public bool IsStageSkillsLocked(int stage)
	{
		List<DragonKnightSkillInfo> skills = GetRows().FindAll(info => info.stage == stage);
		return skills.Count == 0 || skills.Exists(info => info.CurrentState == DragonKnightSkillInfo.SkillState.LOCKED);
	}

	/// <summary>
	/// A stage is mastered when it has skills and all of them are.
	/// </summary>
	public bool IsStageSkillsMastered(int stage)
	{
		List<DragonKnightSkillInfo> skills = GetRows().FindAll(info => info.stage == stage);
		return skills.Count > 0 && skills.TrueForAll(info => info.CurrentState == DragonKnightSkillInfo.SkillState.MASTERED);
	}
}
