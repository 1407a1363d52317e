/*
 * Shows one embedded gem and offers three actions: destroy it, reclaim it, or buy the reclaim item
 * and reclaim at once. OnOpen sets the title, and UpdateUI fills the icon, name, level, one cloned
 * label per benefit and the experience bar. UpdateUI also chooses between the reclaim and buy
 * buttons by the player's count of the reclaim shop item. Each action sends a GemManager request
 * for the Parameter's inventory item and socket index. Only a successful reply runs the caller's
 * callback, closes the popup and plays a sound.
 */
using System.Collections.Generic;
using UI;
using System;
using UnityEngine;

public class EquipmentGemRemovePopup : Popup 
{
    public const string SHOP_RECLAIM_GEM = "shopitem_gemstone_reclaim";
    public UITexture m_GemIcon;
    public UILabel m_GemLevel;
    public UILabel m_GemName;
    public UILabel m_GemBenefit;
    public UISlider m_ExpProgress;
    public UILabel m_ExpValue;

    /// <summary>
    /// Exactly one of these two buttons shows: reclaim when the player owns at least one reclaim
    /// item, buy-and-use when they own none.
    /// </summary>
    public GameObject m_Reclaim;
    public GameObject m_BuyAndUse;
    public UIGrid grid;

    public UILabel m_Price;
    public UILabel m_Count;

    public UILabel title;
    public HelpBtnComponent bt;

    public UIButton m_ButtonAdd;

    public class Parameter : PopupParameter
    {
        public DB.GemData gemData;
        public DB.InventoryItemData inventoryData;
        public int slotIndex;
        public Action callback;
    }

    private Parameter m_Parameter;
    /// <summary>
    /// Clones the m_GemBenefit label under grid and activates the clone, one per benefit line.
    /// </summary>
    private UILabel GetBenefitItem()
    {
        GameObject objClone = NGUITools.AddChild(grid.gameObject, m_GemBenefit.gameObject);
        UILabel bl = objClone.GetComponent<UILabel>();
        objClone.SetActive(true);
        return bl;
    }

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
        m_Parameter = orgParam as Parameter;
        string toplabel = "forge_armory_gemstone_remove_title";
        if (m_Parameter.gemData.SlotType == GemConstant.SlotType.dragon_knight)
        {
            toplabel = "forge_armory_dk_runestone_remove_title";
            bt.ID = "help_forge_dk_embed_runestone";
        }

        title.text = Utils.XLAT(toplabel);

        UpdateUI();
    }

    public override void OnShow(UIControler.UIParameter orgParam = null)
    {
        base.OnShow(orgParam);
        // Benefit labels are added during OnOpen, so the grid is laid out again once the popup is
        // shown.
        grid.Reposition();
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
    }

    public void OnClosePressed()
    {
        UIManager.inst.ClosePopup(ID);
    }

    public void OnDestroyPressed()
    {
        string toastTitle = Utils.XLAT("toast_confirm_destroy_title");
        string toast = Utils.XLAT("toast_confirm_destroy");
        string yes = I2.Loc.ScriptLocalization.Get("id_uppercase_confirm");
        string no = I2.Loc.ScriptLocalization.Get("id_uppercase_cancel");
        // Nothing is destroyed here; DoDestory is handed to the two-button box as its action and
        // sends the request only from there.
        UIManager.inst.ShowConfirmationBox(toastTitle, toast, yes, no, ChooseConfirmationBox.ButtonState.TwoButtons, null, DoDestory);
    }

    private void DoDestory()
    {
        GemManager.Instance.Destroy(m_Parameter.inventoryData, m_Parameter.slotIndex, delegate(bool ret, object data)
        {
            if (ret)
            {
                if (m_Parameter.callback != null)
                {
                    m_Parameter.callback();
                }
                OnClosePressed();
                AudioManager.Instance.StopAndPlaySound("sfx_city_gemstone_destroy");
            }
        });
    }

    public void OnReclaimPressed()
    {
        GemManager.Instance.Reclaim(m_Parameter.inventoryData, m_Parameter.slotIndex, delegate(bool ret, object data)
        {
            if (ret)
            {
                if (m_Parameter.callback != null)
                {
                    m_Parameter.callback();
                }
                OnClosePressed();
                AudioManager.Instance.StopAndPlaySound("sfx_city_gemstone_reclaim");
            }
        });
    }

    public void OnBuyAndUsePressed()
    {
        // Without enough currency the player is sent to the store and the popup closes, with no
        // request sent.
        if (!CanBuy())
        {
            OperationTrace.TraceClickGetMoreButton(this.name);
            Utils.ShowIAPStore();
            OnClosePressed();
            return;
        }

        GemManager.Instance.BuyAndReclaim(m_Parameter.inventoryData, m_Parameter.slotIndex, delegate(bool ret, object data)
        {
            if (ret)
            {
                if (m_Parameter.callback != null)
                {
                    m_Parameter.callback();
                }
                OnClosePressed();
                AudioManager.Instance.StopAndPlaySound("sfx_city_gemstone_reclaim");
            }
        });
    }

    /// <summary>
    /// Leaves this popup for the refine dialog, which gets the gem's ID and slot type.
    /// </summary>
    public void OnAddExpPressed()
    {
        UIManager.inst.ClosePopup(ID);
        UIManager.inst.OpenDlg("Gem/EquipmentGemRefineDlg",
            new EquipmentGemRefineDlg.Parameter { gemId = m_Parameter.gemData.ID, slotType = m_Parameter.gemData.SlotType },
            true, true);
    }

    private void UpdateUI()
    {
        ConfigEquipmentGemInfo gemConfig = ConfigManager.inst.DB_EquipmentGem.GetData(m_Parameter.gemData.ConfigId);
        BuilderFactory.Instance.HandyBuild(m_GemIcon, gemConfig.IconPath, null);
        m_GemLevel.text = Utils.XLAT("id_lv") + " " + gemConfig.level;
        ItemStaticInfo itemConfig = ConfigManager.inst.DB_Items.GetItem(gemConfig.itemID);
        m_GemName.text = itemConfig.LocName;
        // Each benefit becomes one label of the property name and its display value, in the order
        // GetBenefitsPairs gives.
        List<Benefits.BenefitValuePair> benefits = gemConfig.benefits.GetBenefitsPairs(false);
        for (int i=0; i<benefits.Count; i++)
        {
            Benefits.BenefitValuePair pair = benefits[i];
            PropertyDefinition propertyDef = ConfigManager.inst.DB_Properties[pair.internalID];
            string leftSide = propertyDef.Name;
            string rightSide = propertyDef.ConvertToDisplayString(pair.value, true, true);
            UILabel benefitLabel = GetBenefitItem();
            benefitLabel.text = leftSide + " " + rightSide;
        }

        long exp = m_Parameter.gemData.Exp;
        long max = gemConfig.expReqToNext;
        // Example: exp 30 of 120 gives 0.25 and the text 30/120. A zero expReqToNext marks the
        // last level: the text reads maxed and the add-experience button hides.
        m_ExpProgress.value = (float)exp / max;
        m_ExpValue.text = max > 0 ? string.Format("{0}/{1}", exp, max) : Utils.XLAT("id_uppercase_maxed");
        NGUITools.SetActive(m_ButtonAdd.gameObject, max > 0);

        // This count decides the buttons and turns the count label red at zero.
        long reclaimItemCount = ItemBag.Instance.GetItemCountByShopID(SHOP_RECLAIM_GEM);
        m_Reclaim.SetActive(reclaimItemCount > 0);
        m_BuyAndUse.SetActive(reclaimItemCount == 0);
        m_Count.color = reclaimItemCount > 0 ? Color.white : Color.red;

        int productPrice = ItemBag.Instance.GetShopItemPrice(SHOP_RECLAIM_GEM);
        m_Price.text = productPrice.ToString();
        // The price turns red when CanBuy reports the item cannot be bought now;
        // OnBuyAndUsePressed runs the same check.
        m_Price.color = CanBuy() ? Color.white : Color.red;
    }

    private bool CanBuy()
    {
        return ItemBag.Instance.CheckCanBuyShopItem(SHOP_RECLAIM_GEM, false);
    }
}
