/*
 * Shows the military tent's own value and its total training capacity. Row one takes the name and
 * value of the building's second benefit slot. Row two compares the base training capacity with
 * the calculated total, showing the grey base and then the green signed difference.
 */
using UnityEngine;
using UI;

public class MilitaryTentBuildingInfoDlg : BuildingInfoBaseDlg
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

        // Slot 2, not slot 1, feeds row one, and the value is truncated to an int.
        int benefitValue = (int)buildingInfo.Benefit_Value_2;
        

        long benefitID = 0;
        DB.DatabaseTools.UpdateData(buildingInfo.Benefit_ID_2, out benefitID);
        PropertyDefinition proTemp = ConfigManager.inst.DB_Properties[benefitID];
        nameLabel1.text = proTemp.Name;
        valueLabel1.text = benefitValue.ToString();

        nameLabel2.text = Utils.XLAT("military_tent_total_capacity");
        float baseValue = DB.DBManager.inst.DB_Local_Benefit.Get("prop_army_training_capacity_base_value").total;
        string caclID = "calc_training_capacity";
        int final = (int)ConfigManager.inst.DB_BenefitCalc.GetFinalData(baseValue, caclID);
        // The sign is '+' whenever the calculated total is at least the base, so an equal total
        // shows '+0'.
        string prestring = final >= baseValue ? "+" : "-";
        valueLabel2.text = "[B4B4B4]" + Utils.ConvertNumberToNormalString((long)baseValue) + "[-][54AE07]" + prestring + Utils.ConvertNumberToNormalString((long)System.Math.Abs(final - baseValue)) + "[-]";
    }
    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
    }
}
