using System;
using DB;
using UI;

/// <summary>
/// The popup that levels up one lord talent tree node: it shows the node's name, level and what its
/// next level gives, and learns that level for a talent point (Hero:selectSkill). While it is open it reports, through
/// onTalentLvlUpFull, a talent of its node that the player learns to the node's top level, with
/// the node's tree (from 1).
/// </summary>
public class TalentEnhanceDlg : TalentLearnPopup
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
		DBManager.inst.DB_Talent.onDataChanged += OnTalentChanged;
		Draw();
	}

	protected override string LearnRequest
	{
		get { return ServerConst.str_skill_method_selectSkill; }
	}

	protected override void Draw()
	{
		HeroData hero = DBManager.inst.DB_hero.Get(PlayerData.inst.uid);
		ConfigPlayerTalent talents = ConfigManager.inst.DB_PlayerTalent;
		PlayerTalentInfo current;
		PlayerTalentInfo next = talents.GetNextLevelTalent(_talentTreeId, out current);
		PlayerTalentInfo shown = next ?? current;
		if (shown != null)
			ShowNode(shown.Loc_name, Utils.XLAT(shown.description), current == null ? 0 : current.level, shown.maxLevel, next == null ? 0 : next.internalId,
				hero != null && hero.skill_points > 0 && talents.IsTalentTreeRequirementsComplete(_talentTreeId));
	}

	private void OnTalentChanged(long talentId)
	{
		PlayerTalentInfo info = ConfigManager.inst.DB_PlayerTalent.GetPlayerTalentInfo(talentId);
		if (info == null || info.talentTreeInternalId != _talentTreeId || info.level < info.maxLevel)
			return;
		TalentTreeInfo node = ConfigManager.inst.DB_TalentTree.GetTalentTreeInfo(info.talentTreeInternalId);
		if (node != null && onTalentLvlUpFull != null)
			onTalentLvlUpFull(talentId, node.tree);
	}
}
