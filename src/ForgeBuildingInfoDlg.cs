/*
 * Shows the forge's two benefits, crafting time and steel cost. Each is shown as the building's
 * own value followed by the gap to the player's overall benefit percentage. A row is drawn only
 * when its benefit ID is non-empty, and the property's icon is loaded into the matching texture.
 */
using UnityEngine;
using UI;

public class ForgeBuildingInfoDlg : BuildingInfoBaseDlg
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
            // The building's value serves both as the benefit value and as the base.
            DrawBenefit(buildingInfo.Benefit_Value_1, nameLabel1, valueLabel1, benefitID, buildingInfo.Benefit_Value_1, "calc_crafting_time", texture1);
        }
        
        if (buildingInfo.Benefit_ID_2.Length > 0)
        {
            long benefitID = 0;
            DB.DatabaseTools.UpdateData(buildingInfo.Benefit_ID_2, out benefitID);
            DrawBenefit(buildingInfo.Benefit_Value_2, nameLabel2, valueLabel2, benefitID, buildingInfo.Benefit_Value_2, "calc_crafting_steel_cost", texture2);
        }
    }

    /// <summary>
    /// Here final comes from GetBenefitPercentage and does not depend on baseValue. Example:
    /// baseValue 0.05 and percentage 0.15 give 0.05, '+', then 0.10. The sign is '+' for a positive
    /// base and '-' otherwise, and the percent branch receives that sign through its last argument.
    /// </summary>
    private void DrawBenefit(double benifitValue, UILabel nameLabel, UILabel valueLabel, long benefitInternalID, double baseValue, string caclID, UITexture texture = null)
    {
        PropertyDefinition propertyDefinition = ConfigManager.inst.DB_Properties[benefitInternalID];
        nameLabel.text = propertyDefinition.Name;
        if (texture != null)
        {
            BuilderFactory.Instance.HandyBuild(texture, propertyDefinition.ImagePath);
        }
        float final = ConfigManager.inst.DB_BenefitCalc.GetBenefitPercentage(caclID);
        string prestring = baseValue > 0 ? "+" : "-";
        if (propertyDefinition.Format == PropertyDefinition.FormatType.Percent)
        {
            valueLabel.text = propertyDefinition.ConvertToDisplayString(baseValue) + prestring + propertyDefinition.ConvertToDisplayStringWithoutPreString(System.Math.Abs(final - baseValue), true, true, baseValue > 0);
        }
        else
        {
            valueLabel.text = propertyDefinition.ConvertToDisplayString((float)baseValue) + prestring + propertyDefinition.ConvertToDisplayString((float)System.Math.Abs((float)final - (float)baseValue), true);
        }
    }
    
    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
    }
}
