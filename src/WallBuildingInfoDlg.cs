/*
 * Shows the wall's city defense benefit in one row with its icon, but only when Benefit_ID_1 is
 * non-empty.
 */
using UnityEngine;
using UI;

public class WallBuildingInfoDlg : BuildingInfoBaseDlg
{
    public UITexture texture1;
    public UILabel nameLabel1;
    public UILabel valueLabel1;
    

    protected override void UpdateUI()
    {
        base.UpdateUI();
        if (buildingInfo.Benefit_ID_1.Length > 0)
        {
            long benefitID = 0;
            DB.DatabaseTools.UpdateData(buildingInfo.Benefit_ID_1, out benefitID);
            // Passes the key of the base defense property and the calc ID as strings rather than
            // numbers.
            DrawBenefit(buildingInfo.Benefit_Value_1, nameLabel1, valueLabel1, benefitID, "prop_city_defense_base_value", "calc_city_defense", texture1);
        }
        
    }

	public override void OnClose (UIControler.UIParameter orgParam)
	{
        BuilderFactory.Instance.Release((UIWidget)texture1);
        base.OnClose (orgParam);
	}

}
