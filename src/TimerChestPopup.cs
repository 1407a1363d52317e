/*
 * The timer chest: the gift it holds (giftId x giftCount) and the time left until it opens, with
 * the offer the manager picked below it (grabCode: the month card, a store package group's
 * poster, or the limited artifacts). The claim button opens the chest through the manager once
 * its time has come.
 */
using UnityEngine;

public class TimerChestPopup : UI.Popup
{
	public class Parameter : PopupParameter
	{
		public TimerChestManager manager;
		public IAPPackageGroupInfo packageGroup;
		public string grabCode;
		public long giftId;
		public int giftCount;
	}

	public UITexture giftIcon;
	public UITexture giftBackground;
	public UILabel giftName;
	public UILabel giftCount;
	public UILabel leftTime;
	public UIButton claimButton;
	public GameObject monthCardOffer;
	public GameObject packageOffer;
	public UITexture packagePoster;
	public GameObject artifactOffer;

	private Parameter param;

	public override void OnShow(UI.UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);
		param = orgParam as Parameter;
		ItemStaticInfo item = ConfigManager.inst.DB_Items.GetItem(param.giftId);
		if (item != null)
		{
			BuilderFactory.Instance.HandyBuild(giftIcon, item.ImagePath, null);
			Utils.SetItemBackground(giftBackground, item.internalId);
			giftName.text = item.LocName;
		}
		giftCount.text = "x" + Utils.FormatThousands(param.giftCount.ToString());
		NGUITools.SetActive(monthCardOffer, param.grabCode == TimerChestManager.MonthCardCode);
		NGUITools.SetActive(packageOffer, param.grabCode == TimerChestManager.IAPCode && param.packageGroup != null);
		NGUITools.SetActive(artifactOffer, param.grabCode == TimerChestManager.ArtifactLimitCode);
		if (param.packageGroup != null)
			BuilderFactory.Instance.HandyBuild(packagePoster, param.packageGroup.GraphPath, null);
		Oscillator.Instance.secondEvent += OnSecond;
		UpdateTime();
	}

	public override void OnHide(UI.UIControler.UIParameter orgParam)
	{
		base.OnHide(orgParam);
		Oscillator.Instance.secondEvent -= OnSecond;
	}

	private void OnSecond(int time)
	{
		UpdateTime();
	}

	private void UpdateTime()
	{
		leftTime.text = Utils.FormatTime(param.manager.leftTime, true, false, true);
		claimButton.isEnabled = param.manager.isPrepare;
	}

	public void OnClaimBtnPressed()
	{
		param.manager.ClaimChest();
		UI.UIManager.inst.ClosePopup(ID);
	}

	public void OnCloseBtnPressed()
	{
		UI.UIManager.inst.ClosePopup(ID);
	}
}
