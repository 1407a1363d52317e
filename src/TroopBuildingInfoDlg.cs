/*
 * Tells the player which troop the next barracks level unlocks. It takes the first trainable unit
 * whose required level exceeds the building's level and fills the localized text with that level
 * and troop name. If no such unit remains, it shows a completion text.
 */
using UnityEngine;

public class TroopBuildingInfoDlg : BuildingInfoBaseDlg
{
    public UILabel contentLabel;

    protected override void UpdateUI()
    {
        base.UpdateUI();

        System.Collections.Generic.List<Unit_StatisticsInfo> optionalUnits = BarracksManager.Instance.GetAllUnitsCanTrain(buildingInfo.Type);
        Unit_StatisticsInfo unitInfo=null;
        for (int i = 0; i < optionalUnits.Count;i++ )
        {
            // Example: at level 5, with units requiring 3, 5 and 7, the unit requiring 7 is
            // selected.
            if (optionalUnits[i].Requirement_Value_1 > buildingInfo.Building_Lvl)
            {
                unitInfo = optionalUnits[i];
                break;
            }
        }

        if (unitInfo!=null)
        {
            System.Collections.Generic.Dictionary<string, string> para = new System.Collections.Generic.Dictionary<string, string>();
            para["2"] = Utils.XLAT(unitInfo.Troop_Name_LOC_ID);
            para["1"] = unitInfo.Requirement_Value_1.ToString();
            contentLabel.text = I2.Loc.ScriptLocalization.GetWithPara("barracks_building_info_upgrade_bonuses_description", para);
        }
        else
        {
            contentLabel.text = Utils.XLAT("barracks_building_info_upgrade_bonuses_complete");
        }
    }
	
}
