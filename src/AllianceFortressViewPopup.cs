/*
 * Popup listing what a fortress grants an alliance: the burning penalty first, then three benefits
 * from the alliance's level config. OnOpen reads the alliance id from Parameter and builds the
 * rows; OnClose destroys them. Each row is cloned from one prefab into the grid and kept in
 * m_ItemList for teardown.
 */
using System.Collections.Generic;
using UnityEngine;
using UI;
using DB;
using I2.Loc;

public class AllianceFortressViewPopup : Popup
{

    public class Parameter : Popup.PopupParameter
    {
        public long allianceId;
    }

    public UIScrollView m_ScrollView;
    public UIGrid m_Grid;
    public GameObject m_BenefitItemPrefab;
    private Parameter m_Parameter;
    private List<AllianceFortressBenefitRenderer> m_ItemList = new List<AllianceFortressBenefitRenderer>();


    #region virtual functions
    public override void OnOpen(UIControler.UIParameter orgParam = null)
    {
        base.OnOpen(orgParam);
        // The as-cast leaves m_Parameter null when the popup is opened with a parameter of another
        // type.
        m_Parameter = orgParam as Parameter;
        UpdateUI();
    }

    public override void OnClose(UIControler.UIParameter orgParam = null)
    {
        base.OnClose(orgParam);
        ClearData();
    }
    #endregion


    #region public functions
    public void OnCloseButtonPressed()
    {
        UIManager.inst.ClosePopup(ID);
    }
    #endregion


    #region Private functions
    private void UpdateUI()
    {
        // The burning row is added before the alliance lookup, so it appears even when the
        // alliance is not found.
        AddWallFireDebuf();
        AllianceData data = DBManager.inst.DB_Alliance.Get(m_Parameter.allianceId);
        if (data != null)
        {
            Alliance_LevelInfo levelInfo = ConfigManager.inst.DB_Alliance_Level.GetDataByLevel(data.allianceLevel);
            // The property id only supplies the icon; name, description and value come from the
            // level config, with the value inserted at placeholder "0".
            AddBenefit(levelInfo.benefit_name_1, levelInfo.benefit_des_1, levelInfo.benefit_value_des_1, "prop_resource_generation_percent");
            AddBenefit(levelInfo.benefit_name_2, levelInfo.benefit_des_2, levelInfo.benefit_value_des_2, "prop_resource_storage_percent");
            AddBenefit(levelInfo.benefit_name_3, levelInfo.benefit_des_3, levelInfo.benefit_value_des_3, "prop_resource_gather_percent");
        }
        m_Grid.Reposition();
        m_ScrollView.ResetPosition();
    }

    private void ClearData()
    {
        for (int i = 0, count = m_ItemList.Count; i < count; ++i)
        {
            AllianceFortressBenefitRenderer benefit = m_ItemList[i];
            // Rows are detached before the deferred Destroy so the grid no longer treats them as
            // children.
            benefit.transform.parent = null;
            GameObject.Destroy(benefit.gameObject);
        }
        m_ItemList.Clear();
    }

    private void AddBenefit(string name, string desc, string value, string benefitID)
    {
        PropertyDefinition pdReduced = ConfigManager.inst.DB_Properties[benefitID];
        GameObject go = Utils.DuplicateGOB(m_BenefitItemPrefab, m_Grid.transform);
        go.SetActive(true);
        // The clone's scale is reset to one after it is placed under the grid.
        go.transform.localScale = Vector3.one;
        Dictionary<string, string> p = new Dictionary<string, string>();
        p["0"] = value;
        string descContent = ScriptLocalization.GetWithPara(desc, p);
        AllianceFortressBenefitRenderer benefit = go.GetComponent<AllianceFortressBenefitRenderer>();
        benefit.SetData(Utils.XLAT(name), descContent, pdReduced.ImagePath);
        m_ItemList.Add(benefit);
    }

    private void AddWallFireDebuf()
    {
        GameConfigInfo debuf = ConfigManager.inst.DB_GameConfig.GetData("burning_speed_percent");
        string value = ScriptLocalization.Get("alliance_fort_features_alliance_burning_name");
        Dictionary<string, string> p = new Dictionary<string, string>();
        // The config value is a fraction shown as a percentage with two decimals; 0.25 becomes
        // "25.00%".
        p["0"] = (debuf.Value * 100).ToString("f2") + "%";
        string descContent = ScriptLocalization.GetWithPara("alliance_fort_features_alliance_burning_description", p);
        GameObject go = Utils.DuplicateGOB(m_BenefitItemPrefab, m_Grid.transform);
        go.SetActive(true);
        go.transform.localScale = Vector3.one;
        AllianceFortressBenefitRenderer benefit = go.GetComponent<AllianceFortressBenefitRenderer>();
        benefit.SetData(value, descContent, "Texture/Benefits/alliance_burn");
        m_ItemList.Add(benefit);
    }
    #endregion
}
