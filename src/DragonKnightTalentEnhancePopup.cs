using System;
using DB;
using UI;

/// <summary>
/// The popup that levels up one dragon knight talent tree node. While it is open it reports,
/// through onTalentLvlUpFull, a talent of its node that the knight learns to the node's top level,
/// with the node's tree (from 1).
/// </summary>
public class DragonKnightTalentEnhancePopup : Popup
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
	}

	public override void OnClose(UIControler.UIParameter orgParam)
	{
		base.OnClose(orgParam);
		DBManager.inst.DB_DragonKnightTalent.onDataChanged -= OnTalentChanged;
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
