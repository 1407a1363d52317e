/*
 * The wish well, opened from the well's circle menu. At the player's highest wish well level it
 * shows what one wish gives of food, wood, ore and silver (the wish_well table) and the wishes the
 * well holds (WishWellPayload's gems, asked for with Wishing:loadData on opening). A resource's
 * wish button spends one wish for that resource; "Wishing:wish" with the resource's name is our
 * reading (the client names no call for it): its payload is the well's state again, its data the
 * city row with the resources added.
 */
using System.Collections;
using UI;

public class WishWellDlg : Dialog
{
	public UILabel levelLabel;
	public UILabel gemsLabel;
	public UILabel foodLabel;
	public UILabel woodLabel;
	public UILabel oreLabel;
	public UILabel silverLabel;
	public UIButton foodButton;
	public UIButton woodButton;
	public UIButton oreButton;
	public UIButton silverButton;

	public override void OnOpen(UIControler.UIParameter orgParam)
	{
		base.OnOpen(orgParam);
		WishWellPayload.Instance.onWishWellDataUpdated += UpdateUI;
		UpdateUI();
		MessageHub.inst.GetPortByAction("Wishing:loadData").SendLoader(null, OnHandlePayload, true, false);
	}

	public override void OnClose(UIControler.UIParameter orgParam)
	{
		WishWellPayload.Instance.onWishWellDataUpdated -= UpdateUI;
		base.OnClose(orgParam);
	}

	private void UpdateUI()
	{
		int level = CityManager.inst.GetHighestBuildingLevelFor("wish_well");
		WishWellData data = ConfigManager.inst.DB_WishWell.GetWishWellDataByLevel(level);
		levelLabel.text = level.ToString();
		gemsLabel.text = WishWellPayload.Instance.gems.ToString();
		foodLabel.text = data == null ? "0" : data.Food.ToString();
		woodLabel.text = data == null ? "0" : data.Wood.ToString();
		oreLabel.text = data == null ? "0" : data.Ore.ToString();
		silverLabel.text = data == null ? "0" : data.Silver.ToString();
		bool canWish = data != null && WishWellPayload.Instance.gems > 0;
		foodButton.isEnabled = canWish;
		woodButton.isEnabled = canWish;
		oreButton.isEnabled = canWish;
		silverButton.isEnabled = canWish;
	}

	public void OnFoodClicked()
	{
		Wish("food");
	}

	public void OnWoodClicked()
	{
		Wish("wood");
	}

	public void OnOreClicked()
	{
		Wish("ore");
	}

	public void OnSilverClicked()
	{
		Wish("silver");
	}

	private void Wish(string resource)
	{
		Hashtable param = new Hashtable();
		param["resource"] = resource;
		MessageHub.inst.GetPortByAction("Wishing:wish").SendRequest(param, OnHandlePayload, true);
	}

	private void OnHandlePayload(bool ret, object data)
	{
		if (ret)
		{
			WishWellPayload.Instance.Decode(data);
		}
	}
}
