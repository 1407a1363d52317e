/*
 * Shows a building's info dialog with up to two benefit rows, each giving a property's name and
 * icon, its configured value and how far the player's current total differs from it. UpdateUI
 * fills a row only when its benefit ID string is non-empty, resolving that string to the internal
 * key DrawBenefit uses. OnClose releases both row textures before the base close runs.
 */
using System;
using UnityEngine;
using DB;
using UI;

public class DragonLiarBuildingInfoDlg : BuildingInfoBaseDlg {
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
            int benefitIDInternal = 0;
            // The string ID is converted through the ref argument into the numeric key DrawBenefit
            // looks up in the properties table.
            DatabaseTools.UpdateData(buildingInfo.Benefit_ID_1, ref benefitIDInternal);
            DrawBenefit(buildingInfo.Benefit_Value_1, nameLabel1, valueLabel1, benefitIDInternal, "prop_dragon_light_reduce_percent", "calc_dragon_light_cost", texture1);
        }

        if (buildingInfo.Benefit_ID_2.Length > 0)
        {
            int benefitIDInternal = 0;
            DatabaseTools.UpdateData(buildingInfo.Benefit_ID_2, ref benefitIDInternal);
            DrawBenefit(buildingInfo.Benefit_Value_2, nameLabel2, valueLabel2, benefitIDInternal, "prop_dragon_dark_reduce_percent", "calc_dragon_dark_cost", texture2);
        }
    }

    protected override void DrawBenefit(double benifitValue, UILabel nameLabel, UILabel valueLabel, long benefitInternalID, string baseBenefitID, string caclID, UITexture texture = null)
    {
        PropertyDefinition pDef = ConfigManager.inst.DB_Properties[benefitInternalID];
        nameLabel.text = pDef.Name;

        if (texture != null)
        {
            BuilderFactory.Instance.HandyBuild(texture, pDef.ImagePath);
        }

        float baseValue = (float)benifitValue;
        float curValue = 0.0f;
        curValue = DBManager.inst.DB_Local_Benefit.Get(baseBenefitID).total;
        float value = curValue;

        // The sign comes from the configured value, not from the difference. For example, a base
        // of 0.1 and a total of 0.25 show the base, then "+", then 0.15. A base of zero shows "-".
        string addOrSub = baseValue > 0 ? "+" : "-";

        // Percent properties format the difference without a prefix and are told whether the base
        // is positive.
        if (pDef.Format == PropertyDefinition.FormatType.Percent)
            valueLabel.text = pDef.ConvertToDisplayString(baseValue) + addOrSub + pDef.ConvertToDisplayStringWithoutPreString(Math.Abs(value - (float)(baseValue)), true, true, baseValue > 0);
        else
            valueLabel.text = pDef.ConvertToDisplayString(baseValue) + addOrSub + pDef.ConvertToDisplayString(Math.Abs(value - (float)(baseValue)), true, true);
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        // Both textures are released here because either may have been built by DrawBenefit.
        BuilderFactory.Instance.Release(texture1);
        BuilderFactory.Instance.Release(texture2);
        base.OnClose(orgParam);
    }
}
