using UI;

/// <summary>
/// Asks before the player leaves the pit for home: free while free returns are left, else the
/// configured gold. Leaving goes to the server ("Abyss:leave", our reading of the call), and the
/// game then loads again at home.
/// </summary>
public class PitGoHomePopup : Popup
{
	public UILabel freeCountLabel;
	public UILabel costLabel;

	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);
		PitExplorePayload pit = PitExplorePayload.Instance;
		freeCountLabel.text = string.Format("{0}/{1}", pit.FreeBackCount, pit.MaxFreeBackCount);
		Utils.SetPriceToLabel(costLabel, pit.GetLeavePitCost());
	}

	public void OnConfirmClick()
	{
		if (PlayerData.inst.userData.currency.gold < PitExplorePayload.Instance.GetLeavePitCost())
		{
			Utils.ShowNotEnoughGoldTip();
			return;
		}
		MessageHub.inst.GetPortByAction("Abyss:leave").SendRequest(null, (bool ret, object data) =>
		{
			if (!ret)
				return;
			UIManager.inst.ClosePopup(ID);
			GameEngine.Instance.MarkRestartGame(GameEngine.LoadMode.Lite);
		}, true);
	}

	public void OnCloseClick()
	{
		UIManager.inst.ClosePopup(ID);
	}
}
