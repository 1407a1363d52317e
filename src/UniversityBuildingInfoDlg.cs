/*
 * Shows the university's upgrade description below level 30, and a completion text at level 30 or
 * above.
 */
using UnityEngine;

public class UniversityBuildingInfoDlg : BuildingInfoBaseDlg
{
    public UILabel contentLabel;

    
    protected override void UpdateUI()
    {
        base.UpdateUI();
        if (buildingInfo.Building_Lvl < 30)
        {
            contentLabel.text = Utils.XLAT("university_building_info_upgrade_bonuses_description");
        }
        else
        {
            contentLabel.text = Utils.XLAT("university_building_info_upgrade_bonuses_complete");
        }
        
    }
	
}
