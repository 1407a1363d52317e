/*
 * Popup for an emblem that is already in a slot. OnOpen takes the emblem, slot index and skill ID
 * from its parameter and builds the icon, level, name and a benefit list, where each entry shows
 * either an activated note or the level needed. The enhance button closes the popup and opens the
 * compose dialog on that emblem. The remove button sends a request for the slot and closes the
 * popup once the request's callback runs. At maximum level the enhance button is hidden and the
 * remove button is centred.
 */
using UI;
using UnityEngine;

public class DragonEmblemRemovePopup : Popup
{
    public class Parameter : Popup.PopupParameter
    {
        public DragonEmblemInfo emblemInfo;
        public int slotIndex;
        public long skillID;
    }

    public UITexture EmblemIcon;
    public UILabel EmblemLevel;
    public UILabel EmblemName;
    public UILabel EmblemBenefit;

    public GameObject ButtonEnhance;
    public GameObject ButtonRemove;

    public UIGrid grid;

    Parameter m_Parameter;

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);

        // Must be a Parameter, because UpdateUI reads all three of its fields.
        m_Parameter = orgParam as Parameter;

        UpdateUI();
    }

    public override void OnShow(UIControler.UIParameter orgParam = null)
    {
        base.OnShow(orgParam);
        // Benefit labels are added in OnOpen without repositioning, so the grid is laid out here
        // once the popup is shown.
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

    public void OnEnhancePressed()
    {
        // Closes first so the popup does not stay above the dialog. Tab index -1 lets the dialog
        // pick its default tab, and the slot is looked up from the emblem's item ID rather than
        // taken from the parameter.
        OnClosePressed();
        UIManager.inst.OpenDlg("DragonEmblem/DragonEmblemComposeDialog", new DragonEmblemComposeDialog.Parameter()
        {
            index = -1,
            currentSelectInfoID = m_Parameter.emblemInfo.internalId,
            slotIndex = DragonEmblemManager.Instance.GetSlotIndexByEmblemItemID(m_Parameter.emblemInfo.itemID)
        });
    }

    public void OnBuyAndUsePressed()
    {
        // The popup closes and the reclaim sound plays only inside the callback, so nothing
        // changes on screen if the request never completes.
        DragonEmblemManager.Instance.RequestEmbedOrRemove(0, m_Parameter.slotIndex, () =>
        {
            OnClosePressed();
            AudioManager.Instance.StopAndPlaySound("sfx_city_gemstone_reclaim");
        });
    }

    void UpdateUI()
    {
        var info = m_Parameter.emblemInfo;

        // Icon
        BuilderFactory.Instance.HandyBuild(EmblemIcon, info.ImagePath, null);
        // Level
        EmblemLevel.text = Utils.XLAT("id_lv") + " " + info.level;
        // Name
        EmblemName.text = info.LocName;
        // Benefit
        var benefits = info.GetBenefits();
        for (int i = 0; i < benefits.Count; i++)
        {
            var pair = benefits[i];
            var p = ConfigManager.inst.DB_Properties[pair.internalID];
            bool unlocked = DragonEmblemManager.Instance.IsBenefitUnlocked(info.internalId, m_Parameter.skillID, i);
            string name = p.Name;
            string value = p.ConvertToDisplayString(pair.value, false, true);
            var label = GetBenefitItem();
            label.text = name + " " + value;
            label.color = unlocked ? Color.green : Utils.GetColorFromHex(0x9D9D9D);
            // Each cloned benefit label must carry a child named tip, so the template needs that
            // child.
            var tip = label.transform.FindChild("tip").GetComponent<UILabel>();
            string activatedTip = Utils.XLAT("dragon_emblem_activated_subtitle");
            // The needed level depends only on the emblem and the benefit index, unlike the unlock
            // check above, which also takes the skill.
            long level = DragonEmblemManager.Instance.GetBenefitUnlockLevel(info.internalId, i);
            string levelTip = Utils.XLAT("dragon_emblem_level_needed_subtitle", new object[]
            {
                "0", level.ToString()
            });
            tip.text = unlocked ? activatedTip : levelTip;
            tip.color = unlocked ? Color.green : Utils.GetColorFromHex(0x9D9D9D);
        }

        bool isMax = DragonEmblemManager.Instance.IsEnhancedToMax(info.internalId);

        ButtonEnhance.SetActive(!isMax);
        // Only x is reset, so the remove button keeps its height and depth.
        if (isMax)
        {
            // Move button 'Remove' to center
            ButtonRemove.transform.localPosition = new Vector3(
                0,
                ButtonRemove.transform.localPosition.y,
                ButtonRemove.transform.localPosition.z);
        }
    }

    UILabel GetBenefitItem()
    {
        var go = NGUITools.AddChild(grid.gameObject, EmblemBenefit.gameObject);
        var label = go.GetComponent<UILabel>();
        go.SetActive(true);

        return label;
    }
}
