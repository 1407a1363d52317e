/*
 * Shows the hospital's own benefit value and its total wounded capacity. Row one prints the
 * building's Benefit_Value_1, truncated to an int, under its property name. Row two compares the
 * base healing capacity with the calculated total.
 */
using UnityEngine;
using UI;

public class HospitalBuildingInfoDlg : BuildingInfoBaseDlg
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

        int benefitValue = (int)buildingInfo.Benefit_Value_1;


        long benefitID = 0;
        // There is no emptiness check here, so Benefit_ID_1 must name a property in DB_Properties.
        DB.DatabaseTools.UpdateData(buildingInfo.Benefit_ID_1, out benefitID);
        PropertyDefinition proTemp = ConfigManager.inst.DB_Properties[benefitID];
        nameLabel1.text = proTemp.Name;
        valueLabel1.text = benefitValue.ToString();

        nameLabel2.text = Utils.XLAT("hospital_total_wounded_capacity");
        float baseValue = DB.DBManager.inst.DB_Local_Benefit.Get("prop_healing_capacity_base_value").total;
        string caclID = "calc_healing_capacity";
        // The total is truncated to an int, so the printed difference drops fractions. Example:
        // base 1000 and total 1500.7 give a grey 1000 and a green +500.
        int final = (int)ConfigManager.inst.DB_BenefitCalc.GetFinalData(baseValue, caclID);
        string prestring = final >= baseValue ? "+" : "-";
        // NGUI colour tags show the base in grey and the signed difference in green, and each [-]
        // ends the colour before it.
        valueLabel2.text = "[B4B4B4]" + Utils.ConvertNumberToNormalString((long)baseValue) + "[-][54AE07]" + prestring + Utils.ConvertNumberToNormalString((long)System.Math.Abs(final - baseValue)) + "[-]";

    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        BuilderFactory.Instance.Release((UIWidget)texture1);
        BuilderFactory.Instance.Release((UIWidget)texture2);
        base.OnClose(orgParam);
    }

}
