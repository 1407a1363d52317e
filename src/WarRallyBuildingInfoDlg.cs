/*
 * Shows the war rally's rally capacity with the property's icon: the building's value for its
 * level, then the gap to the calculated capacity.
 */
using UnityEngine;
using UI;

public class WarRallyBuildingInfoDlg : BuildingInfoBaseDlg
{
    public UITexture texture1;
    public UILabel nameLabel1;
    public UILabel valueLabel1;
    

    protected override void UpdateUI()
    {
        base.UpdateUI();
        if (buildingInfo.Benefit_ID_1.Length > 0)
        {
            // Truncated to an int to serve as the base. Benefit_Value_1 is also passed along
            // unchanged.
            int benefitValue = (int)buildingInfo.Benefit_Value_1;
            long benefitID = 0;
            DB.DatabaseTools.UpdateData(buildingInfo.Benefit_ID_1, out benefitID);
            DrawBenefit(buildingInfo.Benefit_Value_1, nameLabel1, valueLabel1, benefitID, benefitValue, "calc_rally_capacity", texture1);
        }
        
    }

    /// <summary>
    /// final is the calculation run on baseValue, and the row shows baseValue followed by |final -
    /// baseValue|. The sign is '+' when final is at least baseValue
    /// and '-' otherwise. Example: base 5000 and final 6500 give 5000
    /// then 1500.
    /// </summary>
    private void DrawBenefit(double benifitValue, UILabel nameLabel, UILabel valueLabel, long benefitInternalID, int baseValue, string caclID, UITexture texture = null)
    {
        PropertyDefinition propertyDefinition = ConfigManager.inst.DB_Properties[benefitInternalID];
        nameLabel.text = propertyDefinition.Name;
        if (texture != null)
        {
            BuilderFactory.Instance.HandyBuild(texture, propertyDefinition.ImagePath);
        }
        float final = ConfigManager.inst.DB_BenefitCalc.GetFinalData(baseValue, caclID);
        string prestring = final >= baseValue ? "+" : "-";
        if (propertyDefinition.Format == PropertyDefinition.FormatType.Percent)
        {
            valueLabel.text = propertyDefinition.ConvertToDisplayString(baseValue) + prestring + propertyDefinition.ConvertToDisplayString(System.Math.Abs(final - baseValue));
        }
        else
        {
            valueLabel.text = propertyDefinition.ConvertToDisplayString((float)baseValue) + prestring + propertyDefinition.ConvertToDisplayString((float)System.Math.Abs((float)final - (float)baseValue));
        } 
    }
	public override void OnClose (UIControler.UIParameter orgParam)
	{
        BuilderFactory.Instance.Release((UIWidget)texture1);
        base.OnClose (orgParam);
	}

}
