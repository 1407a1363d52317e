/*
 * Shows the watchtower's fixed localized upgrade description.
 */
using UnityEngine;

public class WatchTowerBuildingInfoDlg : BuildingInfoBaseDlg
{
    public UILabel contentLabel;
    

    protected override void UpdateUI()
    {
        base.UpdateUI();
        contentLabel.text = Utils.XLAT("watchtower_building_info_upgrade_bonuses_description");
    }
}
