/*
 * Fills a toggle row from one gem. SetData stores the gem and a callback, then builds the row from
 * the gem's table entry: the icon, level, quality frame and one cloned label per benefit. The
 * toggle's change handler reports the row through that callback each time the toggle turns on, and
 * the icon's click and press handlers show the item tip.
 */
using System;
using DB;
using UnityEngine;

/// <summary>
/// Shows one of the player's gems as a toggle row: icon, level, quality frame and one label per
/// benefit. Turning the toggle on reports the row through the callback given to SetData.
/// </summary>
public class GemItemSlot : MonoBehaviour
{
    public UITexture m_GemIcon;
    public UILabel m_GemLevel;
    public UITexture m_Frame;

    public UILabel m_GemBenefit;
    public UIToggle m_Toggle;
    public UIGrid grid;

    private GemData _gemData;
    private Action<GemItemSlot> _callback;

    public GemData GemData
    {
        get { return _gemData; }
    }

    public ConfigEquipmentGemInfo GemConfig
    {
        get { return _gemData.Config; }
    }

    public bool Selected
    {
        get { return m_Toggle.value; }
    }

    private void Awake()
    {
        // The toggle reports its changes here, as the prefab's toggle is wired.
        EventDelegate.Add(m_Toggle.onChange, OnToggleChanged);
    }

    /// <summary>
    /// The callback stored here is the one OnToggleChanged reports to. UpdateUI then reads the
    /// gem's config through GemConfig, so the gem must be set first.
    /// </summary>
    public void SetData(GemData gemData, Action<GemItemSlot> callback)
    {
        _gemData = gemData;
        _callback = callback;
        UpdateUI();
    }

    public void OnToggleChanged()
    {
        // Only turning the toggle on is reported; turning it off calls nothing.
        if (m_Toggle.value)
            _callback(this);
    }

    private void UpdateUI()
    {
        ConfigEquipmentGemInfo config = GemConfig;
        BuilderFactory.Instance.HandyBuild(m_GemIcon, config.IconPath, null);
        m_GemLevel.text = Utils.XLAT("id_lv") + " " + config.level;
        Utils.SetItemBackground(m_Frame, config.itemID);
        // For each pair, the internalID looks up the property definition. Its name and formatted
        // value fill a copy of the m_GemBenefit label, which is added under grid and then laid out
        // by Reposition.
        System.Collections.Generic.List<Benefits.BenefitValuePair> benefits = config.benefits.GetBenefitsPairs(false);
        for (int i = 0; i < benefits.Count; i++)
        {
            PropertyDefinition property = ConfigManager.inst.DB_Properties[benefits[i].internalID];
            GameObject go = NGUITools.AddChild(grid.gameObject, m_GemBenefit.gameObject);
            go.SetActive(true);
            go.GetComponent<UILabel>().text = property.Name + " " + property.ConvertToDisplayString(benefits[i].value, false, true);
        }
        grid.Reposition();
        UIEventListener.Get(m_GemIcon.gameObject).onClick = OnItemClick;
        UIEventListener.Get(m_GemIcon.gameObject).onPress = OnItemPress;
    }

    private void OnItemClick(GameObject go)
    {
        Utils.ShowItemTip(GemConfig.itemID, m_GemIcon.transform, 0, 0, 0);
    }

    /// <summary>
    /// Pressing the icon starts a delayed tip and releasing it stops that tip, while a click shows
    /// the tip at once.
    /// </summary>
    private void OnItemPress(GameObject go, bool state)
    {
        if (state)
            Utils.DelayShowTip(GemConfig.itemID, m_GemIcon.transform, 0, 0, 0);
        else
            Utils.StopShowItemTip();
    }
}
