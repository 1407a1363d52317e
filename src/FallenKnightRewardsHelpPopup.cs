/*
 * Builds the event's help text. For each boss entry in the main config it looks up the NPC's
 * localized name, writes a "name--score" line, and inserts all lines into a localized description
 * before relaying out the scroll view.
 */
using System.Collections.Generic;

public class FallenKnightRewardsHelpPopup : UI.Popup
{
	public UIScrollView scrollView;
	public UITable table;
	public UILabel helpInfoLable;

	public override void OnShow(UI.UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);
		ShowRewardsHelpInfo();
	}

	public void ShowRewardsHelpInfo()
	{
		List<FallenKnightMainInfo> mainList = ConfigManager.inst.DB_FallenKnightMain.GetFallenKnightMainList();
		string npcName = string.Empty;
		string scoreText = string.Empty;
		for (int i = 0; i < mainList.Count; i++)
		{
			long npcId = 0L;
			DB.DatabaseTools.UpdateData(mainList[i].NpcId, ref npcId);
			NPC_Info npcInfo = ConfigManager.inst.DB_NPC.GetData(npcId);
			// If the NPC lookup fails, npcName keeps the previous line's name, or stays empty on
			// the first line.
			if (npcInfo != null)
				npcName = Utils.XLAT(npcInfo.name);
			scoreText += string.Format("{0}--{1}", npcName, mainList[i].Score);
			scoreText += "\n";
		}
		helpInfoLable.text = string.Format(Utils.XLAT("help_event_fallen_knight_rewards_description"), scoreText);
		Reposition();
	}

	public void OnCloseBtnPressed()
	{
		UI.UIManager.inst.ClosePopup(ID, null);
	}

	private void Reposition()
	{
		table.repositionNow = true;
		table.Reposition();
		scrollView.ResetPosition();
		scrollView.gameObject.SetActive(false);
		scrollView.gameObject.SetActive(true);
	}
}
