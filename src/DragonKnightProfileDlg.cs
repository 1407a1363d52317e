/*
 * The player's dragon knight: its name, level, talent points and spirit from the knight's row,
 * shown again whenever the row changes (a rename, a level). Its buttons open the knight's rename
 * popup, its talent tree and its skill settings.
 */
using DB;
using UI;

public class DragonKnightProfileDlg : Dialog
{
	public UILabel nameLabel;
	public UILabel levelLabel;
	public UILabel talentPointLabel;
	public UILabel spiritLabel;

	public override void OnOpen(UIControler.UIParameter orgParam = null)
	{
		base.OnOpen(orgParam);
		DBManager.inst.DB_DragonKnight.onDataChanged += OnKnightChanged;
		UpdateUI();
	}

	public override void OnClose(UIControler.UIParameter orgParam = null)
	{
		base.OnClose(orgParam);
		DBManager.inst.DB_DragonKnight.onDataChanged -= OnKnightChanged;
	}

	public void OnRenameClicked()
	{
		UIManager.inst.OpenPopup("DragonKnight/DragonKnightProfileRenamePopup", null);
	}

	public void OnTalentClicked()
	{
		UIManager.inst.OpenDlg("DragonKnight/DragonKnightTalentTreeDlg", new DragonKnightTalentTreeDlg.Parameter { index = 0 }, true);
	}

	public void OnSkillClicked()
	{
		UIManager.inst.OpenPopup("DragonKnight/DragonKnightSkillSettingPopup", null);
	}

	private void OnKnightChanged(DragonKnightData knight)
	{
		if (knight != null && knight.UserId == PlayerData.inst.uid)
		{
			UpdateUI();
		}
	}

	private void UpdateUI()
	{
		DragonKnightData knight = DBManager.inst.DB_DragonKnight.GetDragonKnightData();
		if (knight == null)
			return;
		nameLabel.text = knight.Name;
		levelLabel.text = knight.Level.ToString();
		talentPointLabel.text = knight.TalentPoint.ToString();
		spiritLabel.text = knight.Spirit.ToString();
	}
}
