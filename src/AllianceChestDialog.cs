/*
 * Tabbed dialog for alliance chests, personal chests and the chest library. OnShow subscribes to
 * request results, a count push, user-chest database changes and a one-second tick, then picks the
 * tab from the parameter (the alliance tab by default). UpdateUI shows the page for the checked
 * toggle and refreshes two red-dot counters. Request callbacks refresh the red dots, while
 * chest-data and push events make the matching page reload, and OnHide removes every subscription.
 */
using UnityEngine;
using I2.Loc;
using UI;
using DB;

public class AllianceChestDialog : Dialog
{
    public class Parameter : Dialog.DialogParameter
    {
        public Page page;
    }

    public enum Page
    {
        AllianceChest,
        PersonalChest,
        ChestLibrary,
    }

    [SerializeField]
    private AllianceChestPage _AllianceChestPage;
    [SerializeField]
    private PersonalChestPage _PersonalChestPage;
    [SerializeField]
    private ChestLibraryPage _ChestLibraryPage;

    [SerializeField]
    private RedDotTipItem _UnsendPsersonalChestTipITem;
    [SerializeField]
    private RedDotTipItem _UnopenedChestTipITem;

    [SerializeField] private UIToggle _ToggleAllianceChest;
    [SerializeField] private UIToggle _TogglePersonalChest;
    [SerializeField] private UIToggle _ToggleChestLibrary;
    [SerializeField] private HelpBtnComponent _helpBtnComponent;
   

    /// <summary>
    /// Both counts are recomputed on every read, so each red-dot refresh shows current values.
    /// </summary>
    private int UnsendPersonalChestCount { get { return DBManager.inst.DB_UserTreasureChest.GetAllCanSendUserChest(PlayerData.inst.uid); } }
    private int UnopenedChestCount { get { return AllianceTreasuryCountManager.Instance.UnOpenedChestCount; } }

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);

        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent += OnSecondTick;   
        }     

        // Any of these requests finishing refreshes the red-dot counters.
        RequestManager.inst.AddObserver("TreasuryVault:sendAllianceTreasury", OnRequestCallback);
        RequestManager.inst.AddObserver("TreasuryVault:sendUserTreasury", OnRequestCallback);
        RequestManager.inst.AddObserver("TreasuryVault:claimTreasury", OnRequestCallback);
        RequestManager.inst.AddObserver("TreasuryVault:getTreasuryVaultList",OnRequestCallback);
        // sendUserTreasury is observed twice with different handlers. OnHide must remove both, as
        // it does.
        RequestManager.inst.AddObserver("TreasuryVault:sendUserTreasury", OnSendUserTreasuryCallback);
        AllianceTreasuryCountManager.Instance.OnTreasuryCountChanged += OnTreasuryVaultCountChanged;
        MessageHub.inst.GetPortByAction("alliance_treasury_vault_count").AddEvent(OnReceivedCountPush);
        DBManager.inst.DB_UserTreasureChest.onDataChanged += OnUserTreasureChestDataChanged;

        Parameter p = orgParam as Parameter;
        // All toggles are cleared first so that only the requested tab ends up checked.
        _ToggleAllianceChest.value = _TogglePersonalChest.value = _ToggleChestLibrary.value = false;
        if (p != null)
        {
            switch (p.page)
            {
                case Page.AllianceChest:
                    _ToggleAllianceChest.value = true; 
                    break;
                case Page.PersonalChest:
                    _TogglePersonalChest.value = true; 
                    break;
                case Page.ChestLibrary:
                    _ToggleChestLibrary.value = true;
                    break;
            }
        }
        else
        {
            // With no parameter, the dialog opens on the alliance chest tab.
            _ToggleAllianceChest.value = true;
        }

        UpdateUI();
    }

    protected void OnUserTreasureChestDataChanged(DB.UserTreasureChestData data)
    {
        _PersonalChestPage.NotifyUpdate();
    }

    protected void OnTreasuryVaultCountChanged(int chestLibraryCount)
    {
        UpdateRedDotTip();
    }

    /// <summary>
    /// The pushed payload is ignored; the library page simply reloads.
    /// </summary>
    protected void OnReceivedCountPush(object data)
    {
        _ChestLibraryPage.NotifyUpdate();
    }

    public void OnRequestCallback(string action, bool result)
    {
        UpdateRedDotTip();
    }

    public void OnSendUserTreasuryCallback(string action, bool result)
    {
        _PersonalChestPage.NotifyUpdate();
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);

        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= OnSecondTick;
        }

       
        RequestManager.inst.RemoveObserver("TreasuryVault:sendAllianceTreasury", OnRequestCallback);
        RequestManager.inst.RemoveObserver("TreasuryVault:sendUserTreasury", OnRequestCallback);
        RequestManager.inst.RemoveObserver("TreasuryVault:claimTreasury", OnRequestCallback);
        RequestManager.inst.RemoveObserver("TreasuryVault:getTreasuryVaultList", OnRequestCallback);
        MessageHub.inst.GetPortByAction("alliance_treasury_vault_count").RemoveEvent(OnReceivedCountPush);
        RequestManager.inst.RemoveObserver("TreasuryVault:sendUserTreasury", OnSendUserTreasuryCallback);
        AllianceTreasuryCountManager.Instance.OnTreasuryCountChanged -= OnTreasuryVaultCountChanged;
        DBManager.inst.DB_UserTreasureChest.onDataChanged -= OnUserTreasureChestDataChanged;
    }

    /// <summary>
    /// The tick is forwarded only while the library page is active in the hierarchy.
    /// </summary>
    protected void OnSecondTick(int delta)
    {
        if(_ChestLibraryPage.gameObject.activeInHierarchy)
            _ChestLibraryPage.OnSecondTick(delta);
    }

    private void UpdateRedDotTip()
    {
        _UnsendPsersonalChestTipITem.SetTipCount(UnsendPersonalChestCount);
        _UnopenedChestTipITem.SetTipCount(UnopenedChestCount);
    }

	/// <summary>
	/// All pages are hidden, then the checked one is shown and reloaded. If several toggles were
	/// checked, each would show and the help id would end as the last one set.
	/// </summary>
	private void UpdateUI()
    {
        UpdateRedDotTip();

        _AllianceChestPage.gameObject.SetActive(false);
        _PersonalChestPage.gameObject.SetActive(false);
        _ChestLibraryPage.gameObject.SetActive(false);
        if (_ToggleAllianceChest.value)
        {
            _helpBtnComponent.ID = "help_alliance_giftbox";
            _AllianceChestPage.gameObject.SetActive(true);
            _AllianceChestPage.NotifyUpdate();
        }
        if (_TogglePersonalChest.value)
        {
            _helpBtnComponent.ID = "help_alliance_giftbox_personal";
            _PersonalChestPage.gameObject.SetActive(true);
            _PersonalChestPage.NotifyUpdate();
        }
        if (_ToggleChestLibrary.value)
        {
            _helpBtnComponent.ID = "help_alliance_giftbox_storage";
            _ChestLibraryPage.gameObject.SetActive(true);
            _ChestLibraryPage.NotifyUpdate();
        }
    }

    /// <summary>
    /// Bound to the tab toggles, so switching tabs rebuilds the page view.
    /// </summary>
    public void OnToggleValueChanged()
    {
        UpdateUI();
    }
}
