/*
 * Opened by the dragon skill tutorial (second early-goal variant) to lead the player to the dragon
 * knight: the knight's card (DragonKnightPanel, big portrait) and a button that closes the guide
 * and opens the knight's profile.
 */
using DB;
using UI;

public class DragonKnightGuidePopup : Popup
{
	public DragonKnightPanel knightPanel;

	public override void OnOpen(UIControler.UIParameter orgParam = null)
	{
		base.OnOpen(orgParam);
		knightPanel.SetData(DBManager.inst.DB_DragonKnight.GetDragonKnightData(), true);
	}

	public void OnGoClick()
	{
		UIManager.inst.ClosePopup(ID);
		UIManager.inst.OpenDlg("DragonKnight/DragonKnightProfileDlg", null);
	}

	public void OnCloseClick()
	{
		UIManager.inst.ClosePopup(ID);
	}
}
