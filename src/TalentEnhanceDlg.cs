using System;
using DB;
using UI;

/// <summary>
/// The popup that levels up one lord talent tree node. While it is open it reports, through
/// onTalentLvlUpFull, a talent of its node that the player learns to the node's top level, with the
/// node's tree (from 1).
/// </summary>
public class TalentEnhanceDlg : Popup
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
	}

	public override void OnClose(UIControler.UIParameter orgParam)
	{
		base.OnClose(orgParam);
		DBManager.inst.DB_Talent.onDataChanged -= OnTalentChanged;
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
