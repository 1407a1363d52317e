using System;
using DB;
using UI;

/// <summary>
/// The popup that levels up one dragon knight talent tree node: it shows the node's name, level and
/// what its next level does, and learns that level for a talent point (dragonKnight:selectSkill).
/// While it is open it reports, through onTalentLvlUpFull, a talent of its node that the knight
/// learns to the node's top level, with the node's tree (from 1).
/// </summary>
public class DragonKnightTalentEnhancePopup : TalentLearnPopup
{
	public class Parameter : PopupParameter
	{
		public long talentTreeId;
	}

	public event Action<long, int> onTalentLvlUpFull;

	private long _talentTreeId;

	public override void OnOpen(UIControler.UIParameter orgParam)
	{
		base.OnOpen(orgParam);
		Parameter param = orgParam as Parameter;
		if (param != null)
			_talentTreeId = param.talentTreeId;
		DBManager.inst.DB_DragonKnightTalent.onDataChanged += OnTalentChanged;
		Draw();
	}

	protected override string LearnRequest
	{
		get { return "dragonKnight:selectSkill"; }
	}

	protected override void Draw()
	{
		DragonKnightData knight = PlayerData.inst.dragonKnightData;
		ConfigDragonKnightTalent talents = ConfigManager.inst.DB_DragonKnightTalent;
		DragonKnightTalentInfo current;
		DragonKnightTalentInfo next = talents.GetNextLevelTalent(_talentTreeId, out current);
		DragonKnightTalentInfo shown = next ?? current;
		if (shown != null)
			ShowNode(shown.LocName, shown.LocDescription, current == null ? 0 : current.level, shown.maxLevel, next == null ? 0 : next.internalId,
				knight != null && knight.TalentPoint > 0 && talents.IsTalentTreeRequirementsComplete(_talentTreeId));
	}

	private void OnTalentChanged(long talentId)
	{
		DragonKnightTalentInfo info = ConfigManager.inst.DB_DragonKnightTalent.GetDragonKnightTalentInfo(talentId);
		if (info == null || info.talentTreeInternalId != _talentTreeId || info.level < info.maxLevel)
			return;
		DragonKnightTalentTreeInfo node = ConfigManager.inst.DB_DragonKnightTalentTree.GetTalentTreeInfo(info.talentTreeInternalId);
		if (node != null && onTalentLvlUpFull != null)
			onTalentLvlUpFull(talentId, node.tree);
	}
}
