/*
 * Fills up to three benefit rows of the embassy info dialog: reinforcement capacity, alliance help
 * time and alliance help count. Each row runs only when its benefit ID string is non-empty. That
 * ID is parsed into a numeric property ID, which selects the property's name and display format.
 * Rows two and three take their base from game config and show that base plus the building's own
 * value, followed by the gap to the fully calculated value. OnClose releases the three textures
 * before the base class closes the dialog.
 */
using UnityEngine;
using UI;

public class EmbassyBuildingInfoDlg : BuildingInfoBaseDlg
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

    protected override void UpdateUI()
    {
        base.UpdateUI();
        // An empty Benefit_ID_1 leaves row one's labels as they were authored.
        if (buildingInfo.Benefit_ID_1.Length > 0)
        {
            long benefitID = 0;
            DB.DatabaseTools.UpdateData(buildingInfo.Benefit_ID_1, out benefitID);
            // The base-value property key and the calc ID are passed as strings, so this call
            // cannot bind to the private DrawBenefit in this class, whose baseValue and
            // benefitInternalID are ints.
            DrawBenefit(buildingInfo.Benefit_Value_1, nameLabel1, valueLabel1, benefitID, "prop_city_reinforcement_capacity_base_value", "calc_city_reinforcement_capacity");
           
        }

        if (buildingInfo.Benefit_ID_2.Length > 0)
        {
            // Config base for help time. The calculation runs on this raw base, before the
            // building's own value is added.
            int baseValue = ConfigManager.inst.DB_GameConfig.GetData("alliance_help_time_base").ValueInt;
            long benefitID = 0;
            DB.DatabaseTools.UpdateData(buildingInfo.Benefit_ID_2, out benefitID);
            DrawBenefit2(buildingInfo.Benefit_Value_2, nameLabel2, valueLabel2, benefitID, baseValue, "calc_alliance_help");

        }

        if (buildingInfo.Benefit_ID_3.Length > 0)
        {
            // Same steps as row two, with the base for the maximum number of helps.
            int baseValue = ConfigManager.inst.DB_GameConfig.GetData("alliance_help_max_times_base").ValueInt;
            long benefitID = 0;
            DB.DatabaseTools.UpdateData(buildingInfo.Benefit_ID_3, out benefitID);
            DrawBenefit2(buildingInfo.Benefit_Value_3, nameLabel3, valueLabel3, benefitID, baseValue, "calc_alliance_help_max");

        }
    }

    private void DrawBenefit(double benifitValue, UILabel nameLabel, UILabel valueLabel, int benefitInternalID, int baseValue, string caclID, UITexture texture = null)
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
            valueLabel.text = propertyDefinition.ConvertToDisplayString((float)baseValue) + prestring + propertyDefinition.ConvertToDisplayString((float)System.Math.Abs(final - baseValue));
        } 
    }

    /// <summary>
    /// Draws one row as base plus the building's value, followed by the distance to the calculated
    /// total. Example: config base 60, benifitValue 10 and calc result 90. final is computed from
    /// 60, baseValue becomes 70, and the label gets 70, the sign '+' and 20.
    /// </summary>
    private void DrawBenefit2(double benifitValue, UILabel nameLabel, UILabel valueLabel, long benefitInternalID, int baseValue, string caclID, UITexture texture = null)
    {
        PropertyDefinition propertyDefinition = ConfigManager.inst.DB_Properties[benefitInternalID];
        nameLabel.text = propertyDefinition.Name;
        if (texture != null)
        {
            BuilderFactory.Instance.HandyBuild(texture, propertyDefinition.ImagePath);
        }
        float final = ConfigManager.inst.DB_BenefitCalc.GetFinalData(baseValue, caclID);
        // This must come after GetFinalData, or the building's value would also be fed into the
        // calculation. The (int) cast drops any fraction of benifitValue.
        baseValue += (int)benifitValue;
        // The sign follows the calculated total minus the summed base, so a total below that base
        // gets a '-' prefix.
        string prestring = final >= baseValue ? "+" : "-";
        if (propertyDefinition.Format == PropertyDefinition.FormatType.Percent)
        {
            valueLabel.text = propertyDefinition.ConvertToDisplayString(baseValue) + prestring + propertyDefinition.ConvertToDisplayString(System.Math.Abs(final-baseValue));
        }
        else
        {
            valueLabel.text = propertyDefinition.ConvertToDisplayString((float)baseValue) + prestring + propertyDefinition.ConvertToDisplayString((float)System.Math.Abs(final - baseValue));
        } 
    }
	public override void OnClose (UIControler.UIParameter orgParam)
	{
        BuilderFactory.Instance.Release((UIWidget)texture1);
        BuilderFactory.Instance.Release((UIWidget)texture2);
        BuilderFactory.Instance.Release((UIWidget)texture3);
        base.OnClose (orgParam);
	}

}
