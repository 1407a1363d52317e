/*
 * Shows what the wish well yields at the building's level: food, wood, ore, silver and free
 * wishes. Names come from localization keys and numbers from the wish well table row for
 * Building_Lvl. The scroll view is reset after the labels change so it fits the new content.
 */
using UnityEngine;
using UI;

public class WishWellBuildingInfoDlg : BuildingInfoBaseDlg
{
	public UITexture texture1;
	public UILabel nameLabel1;
	public UILabel valueLabel1;
	public UITexture texture2;
	public UILabel nameLabel2;
	public UILabel valueLabel2;
	public UITexture texture3;
	public UILabel nameLabel3;
	public UILabel valueLabel3;
	public UITexture texture4;
	public UILabel nameLabel4;
	public UILabel valueLabel4;
	public UITexture texture5;
	public UILabel nameLabel5;
	public UILabel valueLabel5;
	public UIScrollView scrollView;

	protected override void UpdateUI()
	{
		base.UpdateUI();
		nameLabel1.text = I2.Loc.ScriptLocalization.Get("wish_well_food");
		nameLabel2.text = I2.Loc.ScriptLocalization.Get("wish_well_wood");
		nameLabel3.text = I2.Loc.ScriptLocalization.Get("wish_well_ore");
		nameLabel4.text = I2.Loc.ScriptLocalization.Get("wish_well_silver");
		nameLabel5.text = I2.Loc.ScriptLocalization.Get("wish_well_free_wishes");
		// Table row for the current level. Its fields are written straight to the labels without
		// number formatting.
		WishWellData wwd = ConfigManager.inst.DB_WishWell.GetWishWellDataByLevel(buildingInfo.Building_Lvl);
		valueLabel1.text = wwd.Food.ToString();
		valueLabel2.text = wwd.Wood.ToString();
		valueLabel3.text = wwd.Ore.ToString();
		valueLabel4.text = wwd.Silver.ToString();
		valueLabel5.text = wwd.FreeGem.ToString();
		scrollView.ResetPosition();
	}

	public override void OnClose(UIControler.UIParameter orgParam)
	{
			BuilderFactory.Instance.Release((UIWidget)texture1);
			base.OnClose(orgParam);
	}
		
}
