/*
 * Shows the storehouse's protected amount for wood, food, ore and silver. Each resource unlocks at
 * a stronghold level read from game config, with defaults of 0, 0, 10 and 15 when an entry is
 * absent. A row whose unlock level is above the player's stronghold level is hidden by
 * deactivating its GameObject. Visible rows go through DrawStoreage, which converts the protected
 * amounts into that resource's load units.
 */
using UnityEngine;
using UI;

public class StoreHouseBuildingInfoDlg : BuildingInfoBaseDlg
{
    /// <summary>
    /// Row containers, switched off while their resource is still locked.
    /// </summary>
    public GameObject wood, food, ore, silver;
    public UITexture texture1;
    public UILabel nameLabel1;
    public UILabel valueLabel1;
    public UITexture texture2;
    public UILabel nameLabel2;
    public UILabel valueLabel2;
    public UITexture texture3;
    public UILabel nameLabel3;
    public UILabel valueLabel3;
    public UITexture texture4;
    public UILabel nameLabel4;
    public UILabel valueLabel4;
    

    protected override void UpdateUI()
    {
        base.UpdateUI();
        int foodLoadUnlockLevel = 0;
        int woodLoadUnlockLevel = 0;
        int oreLoadUnlockLevel = 10;
        int silverLoadUnlockLevel = 15;
        long strongholdLevel = PlayerData.inst.CityData.mStronghold.mLevel;
        GameConfigInfo foodLoadUnlockLevelInfo = ConfigManager.inst.DB_GameConfig.GetData("stronghold_level_unlock_food");
        if (foodLoadUnlockLevelInfo != null)
        {
            foodLoadUnlockLevel = foodLoadUnlockLevelInfo.ValueInt;
        }
        // The same variable is reused for each lookup, and a null result keeps the default level.
        foodLoadUnlockLevelInfo = ConfigManager.inst.DB_GameConfig.GetData("stronghold_level_unlock_wood");
        if (foodLoadUnlockLevelInfo != null)
        {
            woodLoadUnlockLevel = foodLoadUnlockLevelInfo.ValueInt;
        }
        foodLoadUnlockLevelInfo = ConfigManager.inst.DB_GameConfig.GetData("stronghold_level_unlock_ore");
        if (foodLoadUnlockLevelInfo != null)
        {
            oreLoadUnlockLevel = foodLoadUnlockLevelInfo.ValueInt;
        }
        foodLoadUnlockLevelInfo = ConfigManager.inst.DB_GameConfig.GetData("stronghold_level_unlock_silver");
        if (foodLoadUnlockLevelInfo != null)
        {
            silverLoadUnlockLevel = foodLoadUnlockLevelInfo.ValueInt;
        }
        // Rows are filled in the order wood, food, ore, silver, which differs from the order the
        // levels are read.
        if (strongholdLevel >= woodLoadUnlockLevel)
        {
            DrawStoreage("wood_load", nameLabel1, Utils.XLAT("id_wood"), valueLabel1);
        }
        else
        {
            wood.SetActive(false);
        }
        if (strongholdLevel >= foodLoadUnlockLevel)
        {
            DrawStoreage("food_load", nameLabel2, Utils.XLAT("id_food"), valueLabel2);
        }
        else
        {
            food.SetActive(false);
        }
        if (strongholdLevel >= oreLoadUnlockLevel)
        {
            DrawStoreage("ore_load", nameLabel3, Utils.XLAT("id_ore"), valueLabel3);
        }
        else
        {
            ore.SetActive(false);
        }
        if (strongholdLevel >= silverLoadUnlockLevel)
        {
            DrawStoreage("silver_load", nameLabel4, Utils.XLAT("id_silver"), valueLabel4);
        }
        else
        {
            silver.SetActive(false);
        }
    }

    /// <summary>
    /// Every row reads the same benefit, Benefit_ID_1 and Benefit_Value_1; only loadSize differs
    /// per resource. The base is the building's value, and final is the calculated protection
    /// applied to the base from DB_Local_Benefit. Both are divided by loadSize. Example: base
    /// 10000, final 15000 and loadSize 5 give 2000, an empty sign, and 1000.
    /// </summary>
    private void DrawStoreage(string loadSetting, UILabel nameLabel, string nameLabelString, UILabel valueLabel)
    {
        nameLabel.text = nameLabelString;

        long benefitID = 0;
        DB.DatabaseTools.UpdateData(buildingInfo.Benefit_ID_1, out benefitID);
        PropertyDefinition proTemp = ConfigManager.inst.DB_Properties[benefitID];
        // Unlike the unlock lookups, this read has no null check, so the config must hold each
        // load key. Because the division is done in float, a loadSize of 0 gives infinity or NaN
        // rather than an exception.
        int loadSize = ConfigManager.inst.DB_GameConfig.GetData(loadSetting).ValueInt;
        float baseValue = (float)buildingInfo.Benefit_Value_1;

        float sefeValue = DB.DBManager.inst.DB_Local_Benefit.Get("prop_storage_protect_base_value").total;
        string caclID = "calc_storage_protect";

        float final = ConfigManager.inst.DB_BenefitCalc.GetFinalData(sefeValue, caclID);
        // The sign is '+' when the calculated value is at least the base, otherwise '-'.
        string prestring = final >= baseValue ? "+" : "-";

        if (proTemp.Format == PropertyDefinition.FormatType.Percent)
        {
            valueLabel.text = proTemp.ConvertToDisplayString((float)baseValue / loadSize) + prestring + proTemp.ConvertToDisplayString(System.Math.Abs((final - (float)baseValue) / loadSize));
        }
        else
        {
            valueLabel.text = proTemp.ConvertToDisplayString((float)baseValue / loadSize) + prestring + proTemp.ConvertToDisplayString((float)System.Math.Abs((final - (float)baseValue) / loadSize));
        } 
       
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        BuilderFactory.Instance.Release((UIWidget)texture1);
        base.OnClose(orgParam);
    }
}
