/*
 * Shows the market's trade capacity and trade tax. Capacity goes through DrawBenefit, which
 * compares the building's value with the calculated capacity. Tax is computed inline as the
 * building's rate minus the calculated tax and is shown in percent.
 */
using UnityEngine;
using UI;

public class MarketBuildingInfoDlg : BuildingInfoBaseDlg
{
    public UITexture texture1;
    public UILabel nameLabel1;
    public UILabel valueLabel1;
    public UITexture texture2;
    public UILabel nameLabel2;
    public UILabel valueLabel2;

    protected override void UpdateUI()
    {
        base.UpdateUI();
        if (buildingInfo.Benefit_ID_1.Length > 0)
        {
            long benefitID = 0;
            DB.DatabaseTools.UpdateData(buildingInfo.Benefit_ID_1, out benefitID);
            DrawBenefit(buildingInfo.Benefit_Value_1, nameLabel1, valueLabel1, benefitID, buildingInfo.Benefit_Value_1, "calc_trade_capacity", texture1);
        }

        if (buildingInfo.Benefit_ID_2.Length > 0)
        {
            long benefitID = 0;
            DB.DatabaseTools.UpdateData(buildingInfo.Benefit_ID_2, out benefitID);
            PropertyDefinition proTemp = ConfigManager.inst.DB_Properties[benefitID];
            // The calculation runs on a base of 0, and its result is subtracted from the
            // building's rate.
            float final = ConfigManager.inst.DB_BenefitCalc.GetFinalData(0f, "calc_tradetax");
            float diff = (float)buildingInfo.Benefit_Value_2 - final;
            nameLabel2.text = proTemp.Name;
            // Both numbers are scaled by 100 and rounded to two decimals. Example: Benefit_Value_2
            // 0.2 and final 0.05 give '20%' followed by a green '-15%'.
            valueLabel2.text = System.Math.Round((buildingInfo.Benefit_Value_2 * 100),2) + "%[00FF00]-" + System.Math.Round(diff * 100f, 2) + "%[-]";
        }

        
    }

    /// <summary>
    /// The building's value is both the base and the benefit value. The sign is '+' when the
    /// calculated total is at least the base and '-' otherwise, and the magnitude is |final - base|.
    /// Example: base 500 and final 800 give 500 then 300.
    /// </summary>
    private void DrawBenefit(double benifitValue, UILabel nameLabel, UILabel valueLabel, long benefitInternalID, double baseValue, string caclID, UITexture texture = null)
    {
        PropertyDefinition propertyDefinition = ConfigManager.inst.DB_Properties[benefitInternalID];
        nameLabel.text = propertyDefinition.Name;
        if (texture != null)
        {
            BuilderFactory.Instance.HandyBuild(texture, propertyDefinition.ImagePath);
        }
        float final = ConfigManager.inst.DB_BenefitCalc.GetFinalData((float)baseValue, caclID);
        string prestring = final >= baseValue ? "+" : "-";
        if (propertyDefinition.Format == PropertyDefinition.FormatType.Percent)
        {
            valueLabel.text = propertyDefinition.ConvertToDisplayString(baseValue) + prestring + propertyDefinition.ConvertToDisplayString(System.Math.Abs(final - baseValue));
        }
        else
        {
            valueLabel.text = propertyDefinition.ConvertToDisplayString(baseValue) + prestring + propertyDefinition.ConvertToDisplayString(System.Math.Abs(final - baseValue));
        } 
    }
	public override void OnClose (UIControler.UIParameter orgParam)
	{
        BuilderFactory.Instance.Release((UIWidget)texture1);
        BuilderFactory.Instance.Release((UIWidget)texture2);
        base.OnClose (orgParam);
	}
}
