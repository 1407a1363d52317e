/*
 * Shows one owned emblem as a toggle row. SetData stores the emblem, its owned count, the skill ID
 * and a selection callback, then UpdateUI fills in the icon, level, count, quality frame and one
 * coloured label per benefit. Turning the toggle on reports the row through the callback. The icon
 * answers clicks and presses with item tips.
 */
using System;
using UnityEngine;

public class DragonEmblemItemSlot : MonoBehaviour
{
    public UITexture m_GemIcon;
    public UILabel m_GemLevel;
    public UILabel m_GemCount;
    public UITexture m_Frame;

    public UILabel m_GemBenefit;
    public UIToggle m_Toggle;
    public UIGrid grid;

    DragonEmblemInfo info;
    long skillID;
    long count;
    System.Action<DragonEmblemItemSlot> m_Callback;

    /// <summary>
    /// Must run before any other member is used, because UpdateUI and the tip handlers read the
    /// stored emblem.
    /// </summary>
    public void SetData(DragonEmblemInfo emblemInfo, long count, long skillID, System.Action<DragonEmblemItemSlot> callback)
    {
        this.info = emblemInfo;
        this.skillID = skillID;
        this.count = count;
        this.m_Callback = callback;
        UpdateUI();
    }

    public void OnToggleChanged()
    {
        // Fires only when the toggle switches on, so turning a row off sends no callback.
        if (m_Toggle.value)
        {
            m_Callback(this);
        }
    }

    UILabel GetBenefitItem()
    {
        // Clones the benefit template under the grid and activates the copy, which may inherit the
        // template's inactive state.
        var go = NGUITools.AddChild(grid.gameObject, m_GemBenefit.gameObject);
        go.SetActive(true);

        return go.GetComponent<UILabel>();
    }

    void UpdateUI()
    {
        // Icon
        BuilderFactory.Instance.HandyBuild(m_GemIcon, info.ImagePath, null);
        // Level
        m_GemLevel.text = Utils.XLAT("id_lv") + " " + info.level;
        // Own Count
        m_GemCount.text = count.ToString();
        // Background
        Utils.SetItemBackground(m_Frame, info.itemID);
        // Benefit
        var benefits = info.GetBenefits();
        for (int i = 0; i < benefits.Count; i++)
        {
            var pair = benefits[i];
            var p = ConfigManager.inst.DB_Properties[pair.internalID];
            // Unlock state depends on the emblem, the skill and the benefit's position i, so
            // benefit 0 and benefit 1 of the same emblem can differ. Unlocked benefits are green
            // and the rest grey.
            bool unlocked = DragonEmblemManager.Instance.IsBenefitUnlocked(info.internalId, skillID, i);
            string name = p.Name;
            string value = p.ConvertToDisplayString(pair.value, false, true);
            var label = GetBenefitItem();
            label.text = name + " " + value;
            label.color = unlocked ? Color.green : Utils.GetColorFromHex(0x9D9D9D);
        }
        // Repositions once, after all labels are added, so the grid lays them out together.
        grid.Reposition();
        // Action
        UIEventListener.Get(m_GemIcon.gameObject).onClick = OnItemClick;
        UIEventListener.Get(m_GemIcon.gameObject).onPress = OnItemPress;
    }

    public DragonEmblemInfo EmblemInfo
    {
        get
        {
            return info;
        }
    }

    public bool Selected
    {
        get
        {
            return m_Toggle.value;
        }
    }

    public void OnItemClick(GameObject go)
    {
        Utils.ShowItemTip(info.itemID, m_GemIcon.transform, 0, 0, 0);
    }

    public void OnItemPress(GameObject go, bool state)
    {
        // Pressing starts a delayed tip and releasing cancels it, while a plain click shows the
        // tip at once.
        if (state)
            Utils.DelayShowTip(info.itemID, m_GemIcon.transform, 0, 0, 0);
        else
            Utils.StopShowItemTip();
    }
}
