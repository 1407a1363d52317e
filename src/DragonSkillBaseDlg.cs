using DB;
using UI;

/// <summary>
/// What the dragon skill screens share: they redraw while shown whenever the player's dragon row
/// changes, and read the dragon's skill slots.
/// </summary>
public abstract class DragonSkillBaseDlg : Dialog
{
	public override void OnShow(UIControler.UIParameter orgParam = null)
	{
		base.OnShow(orgParam);
		DBManager.inst.DB_Dragon.onDataChanged += OnDragonChanged;
		UpdateUI();
	}

	public override void OnHide(UIControler.UIParameter orgParam = null)
	{
		DBManager.inst.DB_Dragon.onDataChanged -= OnDragonChanged;
		base.OnHide(orgParam);
	}

	protected abstract void UpdateUI();

	private void OnDragonChanged(long uid)
	{
		if (uid == PlayerData.inst.uid)
			UpdateUI();
	}

	/// <summary>
	/// The skill slots the dragon's level opens.
	/// </summary>
	protected static int OpenSlotCount(DragonData dragon)
	{
		DragonInfo info = ConfigManager.inst.DB_ConfigDragon.GetDragonInfoByLevel(dragon.Level);
		return info != null ? info.skill_slot : 0;
	}

	/// <summary>
	/// The skill set in that slot, at the level the dragon's level gives it; null for an empty slot.
	/// </summary>
	protected static ConfigDragonSkillMainInfo SkillInSlot(DragonData dragon, int slotIndex)
	{
		if (slotIndex >= dragon.SkillGroupIDList.Length || dragon.SkillGroupIDList[slotIndex] == 0)
			return null;
		return ConfigManager.inst.DB_ConfigDragonSkillMain.GetSkillByGroup(dragon.SkillGroupIDList[slotIndex], dragon.Level);
	}
}
