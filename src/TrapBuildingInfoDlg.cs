/*
 * Shows the next trap unlock and the trap and trap-training capacities. The upgrade text names the
 * first trainable unit whose required level is above the building's level, or shows a completion
 * text when none is left. Each capacity row shows the base from DB_Local_Benefit in grey, followed
 * by the signed gap to the calculated total in green.
 */
using UnityEngine;
using UI;

public class TrapBuildingInfoDlg : BuildingInfoBaseDlg
{
    public UILabel contentLabel;
    public UITexture texture1;
    public UILabel nameLabel1;
    public UILabel valueLabel1;
    public UITexture texture2;
    public UILabel nameLabel2;
    public UILabel valueLabel2;
    
    protected override void UpdateUI()
    {
        base.UpdateUI();

        // Units this building type can train, in the order BarracksManager returns them.
        System.Collections.Generic.List<Unit_StatisticsInfo> optionalUnits = BarracksManager.Instance.GetAllUnitsCanTrain(buildingInfo.Type);
        Unit_StatisticsInfo unitInfo=null;
        for (int i = 0; i < optionalUnits.Count;i++ )
        {
            // The comparison is strictly greater, so a unit whose requirement equals the current
            // level counts as already unlocked.
            if (optionalUnits[i].Requirement_Value_1 > buildingInfo.Building_Lvl)
            {
                unitInfo = optionalUnits[i];
                break;
            }
        }

        if (unitInfo!=null)
        {
            // Placeholder 1 receives the required level and placeholder 2 the troop name.
            System.Collections.Generic.Dictionary<string, string> para = new System.Collections.Generic.Dictionary<string, string>();
            para["2"] = Utils.XLAT(unitInfo.Troop_Name_LOC_ID);
            para["1"] = unitInfo.Requirement_Value_1.ToString();
            contentLabel.text = I2.Loc.ScriptLocalization.GetWithPara("barracks_building_info_upgrade_bonuses_description", para);
        }
        else
        {
            contentLabel.text = Utils.XLAT("trap_factory_building_info_upgrade_bonuses_complete");
        }

        long benefitID1 = 0;
        DB.DatabaseTools.UpdateData(buildingInfo.Benefit_ID_1, out benefitID1);
        PropertyDefinition proTemp = ConfigManager.inst.DB_Properties[benefitID1];
        nameLabel1.text = proTemp.Name;
        BuilderFactory.Instance.HandyBuild(texture1, proTemp.ImagePath);
        float baseValue = DB.DBManager.inst.DB_Local_Benefit.Get("prop_trap_capacity_base_value").total;
        string caclID = "calc_trap_capacity";
        // The total is cast to int, so its fractions are dropped before the difference is taken.
        int final = (int)ConfigManager.inst.DB_BenefitCalc.GetFinalData(baseValue, caclID);
        string prestring = final >= baseValue ? "+" : "-";
        valueLabel1.text = "[B4B4B4]" + Utils.ConvertNumberToNormalString((long)baseValue) + "[-][54AE07]" + prestring + Utils.ConvertNumberToNormalString((long)System.Math.Abs(final - baseValue)) + "[-]";


        long benefitID2 = 0;
        DB.DatabaseTools.UpdateData(buildingInfo.Benefit_ID_2, out benefitID2);
        PropertyDefinition proTemp2 = ConfigManager.inst.DB_Properties[benefitID2];
        nameLabel2.text = proTemp2.Name;
        BuilderFactory.Instance.HandyBuild(texture2, proTemp2.ImagePath);
        // The second row reuses baseValue, caclID, final and prestring.
        baseValue = DB.DBManager.inst.DB_Local_Benefit.Get("prop_trap_training_capacity_base_value").total;
        caclID = "calc_trap_training_capacity";
        final = (int)ConfigManager.inst.DB_BenefitCalc.GetFinalData(baseValue, caclID);
        prestring = final >= baseValue ? "+" : "-";
        valueLabel2.text = "[B4B4B4]" + Utils.ConvertNumberToNormalString((long)baseValue) + "[-][54AE07]" + prestring + Utils.ConvertNumberToNormalString((long)System.Math.Abs(final - baseValue)) + "[-]";
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        BuilderFactory.Instance.Release((UIWidget)texture1);
        BuilderFactory.Instance.Release((UIWidget)texture2);
        base.OnClose(orgParam);
    }

}
