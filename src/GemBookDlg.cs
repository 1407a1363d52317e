#if ENABLE_RUNE || ENABLE_GEM

using UnityEngine;
using System.Collections.Generic;

public class GemDetailedInfoRender : MonoBehaviour
{              
    public UILabel                  gemName;    
    public UILabel                  curLvTemplete;
    public UISprite                 line;
    public UILabel                  lblGemLevel;
    public UILabel                  benefitTitle;
    public UITable                  table;
    public UIScrollView             scrollView;
    
    private GemHandbookComponent    gemComponent;
    private ConfigEquipmentGemInfo  gemConfig;

    public void Show(GemHandbookComponent component)
    {
        gemComponent = component;
        if (null == gemComponent)
        {
            return;
        }
        gemConfig = gemComponent.gemConfigInfo;
        if(gemConfig == null)
        {
            return;
        }      
        ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem(gemConfig.itemID);
        if (itemInfo == null)
        {
            return;
        }
        string iconName = itemInfo.LocName;
        this.gemName.text = iconName;
        this.benefitTitle.text = Utils.XLAT("id_uppercase_benefits");
        SetupBenefits();
    }

    private void SetupBenefits()
    {
        UIUtils.ClearTable(this.table);
        this.AddBenefitLabels(this.gemConfig.benefits.GetBenefitsPairs(false), this.curLvTemplete, "id_level");
        this.table.Reposition();
        this.scrollView.ResetPosition();
    }

    private void AddBenefitLabels(List<Benefits.BenefitValuePair> benefits, UILabel template, string descId)
    {
        int count = benefits.Count;
        for (int i = 0, max = count + 1; i < max; i++)
        {
            GameObject obj = NGUITools.AddChild(this.table.gameObject, template.gameObject);
            UILabel lblDesc = obj.GetComponent<UILabel>();
            NGUITools.SetActive(lblDesc.gameObject, true);
            if (i == 0)
            {            
                string mx = "(" + Utils.XLAT("dragon_max_level") + ")";
                lblDesc.text = I2.Loc.ScriptLocalization.Get(descId, true) + this.gemConfig.level.ToString() + " " + mx;
            }
            else
            {
                Benefits.BenefitValuePair benefit = benefits[i - 1];
                lblDesc.text = benefit.ToString();
            }
            this.AddLine();
        }
    }

    private void AddLine()
    {
        GameObject obj = NGUITools.AddChild(this.table.gameObject, this.line.gameObject);
        NGUITools.SetActive(obj, true);
    }

    private void AddLevel()
    {
        GameObject obj = NGUITools.AddChild(this.table.gameObject, this.lblGemLevel.gameObject);
        UILabel lbl = obj.GetComponent<UILabel>();
        NGUITools.SetActive(obj, true);
        lbl.text = this.gemConfig.level.ToString();
    }

}

public class GemHandbookComponent : MonoBehaviour
{
    public System.Action<GemHandbookComponent> OnSelectedHandler;
    public UITexture icon;
    public GameObject selected;
    public ConfigEquipmentGemInfo gemConfigInfo;
    private long _itemId;
    public UITexture bacgourd;

    public void FeedData(ConfigEquipmentGemInfo gemInfo)
    {
        gemConfigInfo = gemInfo;
        UpdateUI();
    }
    public void UpdateUI()
    {
        this.Select = false;
        long itemID = gemConfigInfo.itemID;
        _itemId = itemID;
        ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem(itemID);
        if (itemInfo == null)
        {
            return;
        }    
        Utils.SetItemBackground(bacgourd, itemID);
        BuilderFactory.Instance.HandyBuild(this.icon, itemInfo.ImagePath, null);
    }

    public void OnPressItem()
    {
        Utils.DelayShowTip(_itemId, transform);
    }

    public void OnReleaseItem()
    {
        Utils.StopShowItemTip();
    }

    public bool Select
    {
        set
        {
            NGUITools.SetActive(selected, value);
        }
    }
    public void OnClick()
    {
        if (this.OnSelectedHandler != null)
        {
            this.OnSelectedHandler(this);
        }
    }
}

#endif
