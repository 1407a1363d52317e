/*
 * Dialog that lists the alliance bosses of the stage picked in the button bar and starts a summon
 * for the selected boss. OnShow resets the bar to stage 0 and subscribes to it; each bar change
 * rebuilds the item list from a template, sorted by level, and selects the first item. A
 * once-per-second tick, hooked in OnEnable, refreshes the start button and tips from the portal's
 * summon state. Pressing start checks the member's rank, shows a confirmation box, and
 * OnStartConfirmed sends Alliance:summonBoss; on success the dialog closes and a boss rally
 * begins.
 */
using DB;
using I2.Loc;
using System;
using System.Collections;
using System.Collections.Generic;
using UI;
using UnityEngine;

/// <summary>
/// alliance boss list dialog
/// </summary>
public class AllianceBossListDlg : Dialog
{
    /// <summary>
    /// The template stays inactive; clones are placed under the container grid.
    /// </summary>
    [SerializeField]    protected GameObject m_bossItemTemplate;
    [SerializeField]    protected UIGrid m_bossItemContainer;
    [SerializeField]    protected UIScrollView m_scrollView;

    /// <summary>
    /// The bar's selected index is used directly as the stage number to list.
    /// </summary>
    [SerializeField]    protected UIButtonBar m_buttonBar;

    [SerializeField]    protected UIButton m_buttonStart;
    [SerializeField]    protected UILabel m_labelCanStartTip;

    [SerializeField]    protected UILabel m_labelErrorTip;
    [SerializeField]    protected UILabel m_labelTip;

    /// <summary>
    /// Live clones in creation order, which is level ascending; SelectBossItem relies on this
    /// order.
    /// </summary>
    protected List<AllianceBossItem> m_allBossItems = new List<AllianceBossItem>();

    public void OnEnable()
    {
        Oscillator.Instance.secondEvent += SecondTick;
    }

    public void OnDisable()
    {
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= SecondTick;
        }
    }

    /// <summary>
    /// The tick delta is not used; the state UI is simply refreshed every second.
    /// </summary>
    protected void SecondTick(int delta)
    {
        UpdateStateUI();
    }

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);

        // Keeps the template itself out of the visible grid so only clones show.
        m_bossItemTemplate.SetActive(false);
        m_buttonBar.SelectedIndex = 0;
        // Added here and removed in OnHide, so repeated show and hide does not stack handlers.
        m_buttonBar.OnSelectedHandler += OnButtonBarClicked;
        UpdateUI();
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
        m_buttonBar.OnSelectedHandler -= OnButtonBarClicked;
    }

    #region METHOD sort boss item
    /// <summary>
    /// Orders bosses by ascending bossLevel.
    /// </summary>
    protected static int SortByLevel(AllianceBossInfo a, AllianceBossInfo b)
    {
        return a.bossLevel.CompareTo(b.bossLevel);
    }
    #endregion

    private void UpdateUI()
    {
        UpdateBossList();
        UpdateStateUI();
    }

    /// <summary>
    /// Destroys the old items, keeps the configured bosses whose stage equals the bar index, sorts
    /// them by level and builds one item each. OnSelect is hooked before SetBossInfo so the item
    /// can report clicks as soon as it is filled.
    /// </summary>
    protected void UpdateBossList()
    {
        ClearAllCurrentBossItems();

        int selectStage = m_buttonBar.SelectedIndex;
        //alliance boss item
        List<AllianceBossInfo> allBossInfo = ConfigManager.inst.DB_AllianceBoss.GetAllianceBossInfoList();
        List<AllianceBossInfo> thisStageList = allBossInfo.FindAll((p) => { return p.stage == selectStage; });

        thisStageList.Sort(SortByLevel);

        for (int i = 0; i < thisStageList.Count; i++)
        {
            AllianceBossInfo bossInfo = thisStageList[i];

            var newBossItem = AddBossItem();
            newBossItem.OnSelect += OnBossItemSelect;
            newBossItem.SetBossInfo(bossInfo);
        }

        // Selects the lowest-level boss; if that boss is locked the Select setter refuses, and no
        // item ends up selected.
        SelectBossItem(0);

        m_bossItemContainer.repositionNow = true;
        m_bossItemContainer.Reposition();
        // The view is reset while movement is unrestricted and its leftover momentum is cleared
        // before horizontal-only scrolling is restored.
        m_scrollView.movement = UIScrollView.Movement.Unrestricted;
        m_scrollView.ResetPosition();
        m_scrollView.currentMomentum = Vector3.zero;
        m_scrollView.movement = UIScrollView.Movement.Horizontal;
    }

    /// <summary>
    /// Only the CAN_ACTIVATE state enables the start button and shows the ready tip; any other
    /// state shows the error tip, whose text is always the cooldown string. Without portal data it
    /// logs an error and leaves the UI unchanged.
    /// </summary>
    protected void UpdateStateUI()
    {
        DB.AlliancePortalData pdata = DBManager.inst.DB_AlliancePortal.GetAlliancePortalData();

        if (pdata == null)
        {
            D.error("there is no alliance portal data");
            return;
        }

        var status = AllianceBuildUtils.GetAlliancePortalBossSummonState();

        bool canStart = status == AlliancePortalData.BossSummonState.CAN_ACTIVATE;
        m_buttonStart.isEnabled = canStart;
        m_labelErrorTip.gameObject.SetActive(!canStart);
        m_labelCanStartTip.gameObject.SetActive(canStart);

        m_labelErrorTip.text = ScriptLocalization.Get("alliance_portal_status_cooldown");
        m_labelCanStartTip.text = ScriptLocalization.Get("alliance_portal_status_ready");

        m_labelTip.text = AllianceBuildUtils.GetAllianceBossSummonDesc();
    }

    protected void ClearAllCurrentBossItems()
    {
        foreach (var item in m_allBossItems)
        {
            // Destroy takes effect at the end of the frame, while the list is emptied at once so
            // new items never mix with old ones.
            UnityEngine.GameObject.Destroy(item.gameObject);
        }

        m_allBossItems.Clear();
    }

    protected AllianceBossItem AddBossItem()
    {
        // SetParent keeps the world transform, so the local scale is forced back to one after
        // reparenting under the grid.
        GameObject childGo = UnityEngine.Object.Instantiate(m_bossItemTemplate) as GameObject;
        childGo.transform.SetParent(m_bossItemContainer.transform);
        childGo.transform.localScale = Vector3.one;
        childGo.SetActive(true);

        var res = childGo.GetComponent<AllianceBossItem>();
        m_allBossItems.Add(res);

        return res;
    }

    protected void OnButtonBarClicked(int index)
    {
        UpdateUI();
    }

    /// <summary>
    /// Makes selection exclusive; the Select setter still refuses to highlight a locked item.
    /// </summary>
    protected void OnBossItemSelect(AllianceBossItem selectItem)
    {
        foreach (var item in m_allBossItems)
        {
            item.Select = (item == selectItem);
        }
    }

    protected void SelectBossItem(int itemIndex)
    {
        for (int i = 0; i < m_allBossItems.Count; ++i)
        {
            m_allBossItems[i].Select = (i == itemIndex);
        }
    }

    /// <summary>
    /// Returns the first highlighted item, or null when none is selected.
    /// </summary>
    protected AllianceBossItem GetCurrentSelectBossItem()
    {
        foreach (var item in m_allBossItems)
        {
            if (item.Select)
            {
                return item;
            }
        }

        return null;
    }

    #region handle messages
    /// <summary>
    /// Sends the summon request with the selected boss id and the portal's building id; nothing is
    /// sent when there is no selection, no boss info or no portal data.
    /// </summary>
    public void OnStartConfirmed()
    {
        AllianceBossItem currentSelectBoss = GetCurrentSelectBossItem();
        if (currentSelectBoss == null)
        {
            return;
        }

        var bossInfo = currentSelectBoss.getAllianceBossInfo();

        // get portal data
        DB.AlliancePortalData pdata = DBManager.inst.DB_AlliancePortal.GetAlliancePortalData();

        if (bossInfo != null && pdata != null)
        {
            Hashtable postData = new Hashtable();
            postData["boss_id"] = bossInfo.internalId;
            postData["building_id"] = pdata.PortalId;
            MessageHub.inst.GetPortByAction("Alliance:summonBoss").SendRequest(postData, OnRequestSummonBossResult, true);
        }
    }

    /// <summary>
    /// Only a successful reply closes the dialog and starts the alliance boss rally; a failed reply
    /// changes nothing here.
    /// </summary>
    protected void OnRequestSummonBossResult(bool result, object data)
    {
        if (result)
        {
            OnCloseButtonPress();
            PVPController.RallyAllianceBoss();
        }
    }

    /// <summary>
    /// Does nothing without a selection. Members who are neither R4 nor R5 get a rank-not-enough
    /// box shown with NO_BUTTON instead of the open confirmation, and the method returns.
    /// </summary>
    public void OnButtonnStartClicked()
    {
        AllianceBossItem currentSelectBoss = GetCurrentSelectBossItem();
        if (currentSelectBoss == null)
        {
            return;
        }

        if (!Utils.IsR4Member() && !Utils.IsR5Member())
        {
            string title = ScriptLocalization.Get("alliance_portal_uppercase_name");
            string description = ScriptLocalization.Get("alliance_portal_rank_not_enough_description");
            UIManager.inst.ShowConfirmationBox(title, description, string.Empty, null, ChooseConfirmationBox.ButtonState.NO_BUTTON, OnStartConfirmed);
            return;
        }

        var bossInfo = currentSelectBoss.getAllianceBossInfo();

        if (bossInfo != null)
        {
            string title = ScriptLocalization.Get("alliance_portal_uppercase_name");
            // The boss is shown as "Lv.N name" inside an NGUI colour tag and inserted into the
            // localized confirmation text.
            string boss = string.Format("[ec9005]Lv.{0} {1}[-]", bossInfo.bossLevel, ScriptLocalization.Get(bossInfo.name));
            string description = string.Format(ScriptLocalization.Get("alliance_portal_confirm_open_description"), boss);
            string button = ScriptLocalization.Get("alliance_portal_uppercase_open_portal");
            UIManager.inst.ShowConfirmationBox(title, description, button, null, ChooseConfirmationBox.ButtonState.OK_CENTER, OnStartConfirmed);
        }
    }
    #endregion
}
