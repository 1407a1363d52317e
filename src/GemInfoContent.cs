#if ENABLE_RUNE || ENABLE_GEM

using System.Collections.Generic;
using UnityEngine;

public class GemInfoContent : MonoBehaviour
{
    public Icon icon;    
    public UISlider progressBar;
    public UIButton btnPlus;
    public UILabel curLvTemplate;
    public UISprite line;
    public UILabel nextLvlTemplate;
    public UILabel lblExp;
    public UILabel lblGemLevel;
    public GameObject benefitsGo;
    public UILabel lblExpGemDesc;
    public UITable table;

    private EquipmentGemComponent gemComponent;
    public DB.GemData gemData = null;
    public ConfigEquipmentGemInfo gemConfig = null;
    public ItemStaticInfo gemItemConfig = null;
    private int _itemId;

    public void showInfo(EquipmentGemComponent gemComponent)
    {       
        this.gemComponent = gemComponent;
        if (this.gemComponent == null)
        {
            return;
        }
        gemData = gemComponent.gemDataWrapper.GemData;
        if (gemData == null)
        {
            return;
        }
        long configId = gemData.ConfigId;

        gemConfig = ConfigManager.inst.DB_EquipmentGem.GetData(configId);
        if (gemConfig == null)
        {
            return;
        }        
        long itemID = this.gemConfig.itemID;

        gemItemConfig = ConfigManager.inst.DB_Items.GetItem(itemID);
        if (gemItemConfig == null)
        {
            return;
        }
        IconData iconData = new IconData(gemItemConfig.ImagePath, new string[] { gemItemConfig.LocName,
                                                                                 gemItemConfig.LocDescription });
        iconData.Data = gemItemConfig.internalId;
        icon.FeedData(iconData);
        lblGemLevel.text = gemData.Level.ToString();
        bool isMaxLevel = GemManager.Instance.IsGemMaxLevel(gemData.ConfigId);
        bool isExpGem = GemManager.Instance.IsExpGem(gemData);
        float progressValue = 0;
        if (isExpGem)
        {
            progressValue = 1;
            lblExp.text = gemConfig.expContain.ToString();
            btnPlus.gameObject.SetActive(false);
        }
        else if (isMaxLevel)
        {
            progressValue = 1;
            lblExp.text = I2.Loc.ScriptLocalization.Get("id_uppercase_maxed", true);
            btnPlus.gameObject.SetActive(false);
        }
        else
        {
            if (gemConfig.expReqToNext != 0)
            {
                progressValue = (float)gemData.Exp / gemConfig.expReqToNext;
            }

            lblExp.text = string.Format("{0}/{1}", gemData.Exp, gemConfig.expReqToNext);
            btnPlus.gameObject.SetActive(true);
        }
        progressValue = Mathf.Clamp01(progressValue);
        progressBar.value = progressValue;
        NGUITools.SetActive(benefitsGo, !isExpGem);
        NGUITools.SetActive(lblExpGemDesc.gameObject, isExpGem);
        if (isExpGem)
        {
            lblExpGemDesc.text = gemItemConfig.LocDescription;
        }
        else
        {
            SetupBenefits();
        }
    }

    private void SetupBenefits()
    {
        UIUtils.ClearTable(this.table);
        ConfigEquipmentGemInfo nextLevelGemConfig = GemManager.Instance.GetNextLevelGemConfig(gemData.ConfigId);
        if (nextLevelGemConfig != null)
        {
            this.AddBenefitLabels(this.gemConfig.benefits.GetBenefitsPairs(false), this.curLvTemplate, "id_current_level");
            this.AddLine();
            this.AddBenefitLabels(nextLevelGemConfig.benefits.GetBenefitsPairs(false), this.nextLvlTemplate, "id_next_level");
        }
        else
        {
            this.AddBenefitLabels(this.gemConfig.benefits.GetBenefitsPairs(false), this.curLvTemplate, "id_current_level");
            this.AddLine();
            this.AddReachMaxHint();
        }

        this.table.Reposition();
    }

    private void AddBenefitLabels(List<Benefits.BenefitValuePair> benefits, UILabel template, string descId)
    {
        int count = benefits.Count;
        for (int i = 0, max = count + 1; i < max; i++)
        {
            GameObject obj = NGUITools.AddChild(table.gameObject, template.gameObject);
            UILabel lblDesc = obj.GetComponent<UILabel>();
            NGUITools.SetActive(lblDesc.gameObject, true);
            if (i == 0)
            {
                lblDesc.text = I2.Loc.ScriptLocalization.Get(descId, true);
            }
            else
            {
                Benefits.BenefitValuePair benefit = benefits[i - 1];
                lblDesc.text = string.Format("{0}:{1}", benefit.propertyDefinition.Name,
                    benefit.propertyDefinition.ConvertToDisplayString(benefit.value));
            }
        }
    }

    private void AddLine()
    {
        GameObject obj = NGUITools.AddChild(table.gameObject, this.line.gameObject);
        NGUITools.SetActive(obj, true);
    }

    private void AddReachMaxHint()
    {
        GameObject obj = NGUITools.AddChild(table.gameObject, this.nextLvlTemplate.gameObject);
        NGUITools.SetActive(obj, true);
        UILabel lbl = obj.GetComponent<UILabel>();
        lbl.text = I2.Loc.ScriptLocalization.Get("id_uppercase_maxed", true);
    }
}

#endif
