/*
 * Shows the anniversary purchase screen: a left column of category tabs built from the anniversary
 * config table, and a right column of purchasable package slots for the selected category. OnShow
 * subscribes to payload data, inventory changes and per-second ticks, refreshes the token display
 * and rebuilds the tabs. OnHide removes those subscriptions and releases every spawned object back
 * to the shared pool. Clicking a tab rebuilds the right column, listing only packages whose
 * remaining purchase count is nonzero; when none are listed, a placeholder image is shown instead.
 * Once server time reaches the payload's EndTime, the dialog closes itself.
 */
using UnityEngine;
using UI;
using System.Collections.Generic;
using I2.Loc;

public class AnniversaryIapMainDlg : Dialog
{
    /// <summary>
    /// Optional argument for OnShow; when it is absent, or showCloseButton stays true, the close
    /// button is left as it is.
    /// </summary>
    public class Parameter : DialogParameter
    {
        public bool showCloseButton = true;
    }

    [SerializeField]
    private UITexture _textureNoPackage;

    [SerializeField]
    private UITexture _textureProps;

    [SerializeField]
    private UILabel _labelPropsCount;

    [SerializeField]
    private GameObject _objHasFreeProps;

    [SerializeField]
    private UIScrollView _catalogScrollView;

    [SerializeField]
    private UITable _catalogTable;

    [SerializeField]
    private GameObject _catalogItemPrefab;

    [SerializeField]
    private GameObject _catalogItemRoot;

    [SerializeField]
    private UIScrollView _iapPackageScrollView;

    [SerializeField]
    private UITable _iapPackageTable;

    [SerializeField]
    private GameObject _iapPackageItemPrefab;

    [SerializeField]
    private GameObject _iapPackageItemRoot;

    /// <summary>
    /// Catalogue tab components keyed by category type number, so key 1 is the first tab.
    /// </summary>
    private Dictionary<int, AnniversaryCatalog> _catalogItemDict = new Dictionary<int, AnniversaryCatalog>();

    /// <summary>
    /// Package slots keyed by their index in the clicked category's order-sorted list; skipped
    /// sold-out packages leave gaps in the keys.
    /// </summary>
    private Dictionary<int, AnniversaryIapSlot> _iapPackageItemDict = new Dictionary<int, AnniversaryIapSlot>();

    /// <summary>
    /// Shared by tabs and package slots: Initialize is called with the matching prefab and root
    /// right before each spawn, and both clear methods empty the pool after releasing their
    /// objects.
    /// </summary>
    private GameObjectPool _itemPool = new GameObjectPool();

    public override void OnShow(UIParameter orgParam)
    {
        base.OnShow(orgParam);

        Parameter param = orgParam as Parameter;
        if (param != null && !param.showCloseButton)
        {
            if (uiManagerPanel.BT_Close)
                NGUITools.SetActive(uiManagerPanel.BT_Close.gameObject, false);
        }

        // Each subscription here is removed in OnHide; without the matching removal, this dialog
        // would keep receiving callbacks after it is hidden.
        AnniversaryIapPayload.Instance.OnAnnvIapDataUpdated += OnAnnvIapDataUpdated;
        DBManager.inst.DB_Item.onDataUpdated += OnItemDataUpdated;
        Oscillator.Instance.secondEvent += OnSecondEvent;

        // UpdateUI runs before any package slot exists here, so RefreshNoPackage sees an empty
        // dictionary and shows the placeholder until a tab click fills the right column.
        UpdateUI();
        UpdateCatalog();
    }

    public override void OnHide(UIParameter orgParam)
    {
        base.OnHide(orgParam);

        AnniversaryIapPayload.Instance.OnAnnvIapDataUpdated -= OnAnnvIapDataUpdated;
        DBManager.inst.DB_Item.onDataUpdated -= OnItemDataUpdated;
        Oscillator.Instance.secondEvent -= OnSecondEvent;

        // Set on every hide of this dialog, whatever was shown.
        AnnouncementPopupController.Instance.isFirstAnnPopupClosed = true;

        ClearCatalogData();
        ClearRightData();
    }

    public void OnMorePropsClicked()
    {
        // The props popup opens only after a successful fetch, so it reads freshly decoded
        // AnnvIapData; on failure nothing opens.
        AnniversaryIapPayload.Instance.RequestServerData((bool ret, object data) =>
        {
            if (ret)
                UIManager.inst.OpenPopup("Anniversary/AnniversaryIapPropsPopup", null);
        });
    }

    private void OnAnnvIapDataUpdated()
    {
        UpdateUI();
    }

    private void OnItemDataUpdated(long itemId)
    {
        // Only changes to the event token item matter here; other inventory updates are ignored.
        if (itemId == AnniversaryIapPayload.Instance.NeedPropsId)
            UpdateUI();
    }

    private void OnSecondEvent(int time)
    {
        // Checked once per second; at or after EndTime the close call is made, but only while a
        // dialog with this path is registered as open.
        if (NetServerTime.inst.ServerTimestamp >= AnniversaryIapPayload.Instance.EndTime)
        {
            if (UIManager.inst.IsDlgExist("Anniversary/AnniversaryIapMainDlg"))
                UIManager.inst.CloseDlg(null);
        }
    }

    private void UpdateUI()
    {
        BuilderFactory.Instance.HandyBuild(_textureNoPackage, "Texture/STATIC_TEXTURE/tutorial_npc", null, true, true, string.Empty);
        BuilderFactory.Instance.HandyBuild(_textureProps, AnniversaryIapPayload.Instance.PropsImagePath, null, true, true, string.Empty);
        _labelPropsCount.text = string.Format("{0}{1}", Utils.XLAT("iap_package_1_year_celebration_tokens_description"), AnniversaryIapPayload.Instance.PropsAmount);
        // The free-token marker shows only when CanReceivePropsNum is positive.
        NGUITools.SetActive(_objHasFreeProps, AnniversaryIapPayload.Instance.AnnvIapData.CanReceivePropsNum > 0);
        RefreshNoPackage();
    }

    private void RefreshNoPackage()
    {
        // Starts true, so an empty dictionary counts as everything sold out and shows the
        // placeholder; any slot with a nonzero LeftCount hides it.
        bool isAllPackageEmpty = true;
        foreach (var pair in _iapPackageItemDict)
        {
            if (pair.Value.LeftCount != 0)
                isAllPackageEmpty = false;
        }

        // The placeholder's parent object is toggled, so everything under it shows or hides
        // together.
        NGUITools.SetActive(_textureNoPackage.transform.parent.gameObject, isAllPackageEmpty);
    }

    private void UpdateCatalog()
    {
        ClearCatalogData();
        List<AnniversaryIapMainInfo> iapMainInfoList = ConfigManager.inst.DB_AnniversaryIapMain.GetAnniversaryIapMainInfoList();
        if (iapMainInfoList != null && iapMainInfoList.Count > 0)
        {
            //默认按type顺序展示
            int maxType = iapMainInfoList[iapMainInfoList.Count - 1].type;
            for (int i = 1; i <= maxType; ++i)
            {
                AnniversaryIapMainInfo iapMainInfo = iapMainInfoList.Find(x => x.type == i);
                if (iapMainInfo != null && !string.IsNullOrEmpty(iapMainInfo.CatalogName))
                {
                    AnniversaryCatalog slot = GenerateCatalogSlot(iapMainInfo.CatalogName, AnniversaryCatalog.CatalogType.OTHER, i);
                    _catalogItemDict.Add(i, slot);
                }
            }
        }

        RepositionCatalog();
    }

    private AnniversaryCatalog GenerateCatalogSlot(string catalogName, AnniversaryCatalog.CatalogType catalogType, int catalogIndex)
    {
        // The pool is pointed at the tab prefab here because the same pool also spawns package
        // slots.
        _itemPool.Initialize(_catalogItemPrefab, _catalogItemRoot);
        GameObject go = _itemPool.AddChild(_catalogTable.gameObject);
        NGUITools.SetActive(go, true);
        AnniversaryCatalog slot = go.GetComponent<AnniversaryCatalog>();
        // Removed again in ClearCatalogData before the object goes back to the pool.
        slot.OnCurrentCatalogClicked += OnCatalogClicked;
        slot.SetData(catalogName, catalogType, catalogIndex, catalogIndex == 1, false);      // 默认选中第1个
        return slot;
    }

    private void RepositionCatalog()
    {
        _catalogTable.repositionNow = true;
        _catalogTable.Reposition();
        _catalogScrollView.ResetPosition();
    }

    private void ClearCatalogData()
    {
        foreach (var pair in _catalogItemDict)
        {
            pair.Value.OnCurrentCatalogClicked -= OnCatalogClicked;
            pair.Value.ClearData();
            GameObject go = pair.Value.gameObject;
            go.SetActive(false);
            _itemPool.Release(go);
        }
        _catalogItemDict.Clear();
        _itemPool.Clear();
    }

    private void OnCatalogClicked(AnniversaryCatalog.CatalogType catalogType, int catalogIndex)
    {
        ClearRightData();
        List<AnniversaryIapMainInfo> iapMainInfoList = ConfigManager.inst.DB_AnniversaryIapMain.GetAnniversaryIapMainInfoList();
        // Keeps every package of the clicked category; the order field then sets their display
        // order, lowest first.
        iapMainInfoList = iapMainInfoList.FindAll(x => x.type == catalogIndex);
        if (iapMainInfoList != null && iapMainInfoList.Count > 0)
        {
            iapMainInfoList.Sort((a, b) => { return a.order.CompareTo(b.order); });
            for (int i = 0; i < iapMainInfoList.Count; ++i)
            {
                // Packages with a remaining count of zero are skipped; any nonzero value,
                // including a negative one, keeps the package listed.
                if(AnniversaryIapPayload.Instance.GetIapPackageRemained(iapMainInfoList[i].internalId) != 0)
                {
                    AnniversaryIapSlot slot = GenerateRightSlot(iapMainInfoList[i]);
                    _iapPackageItemDict.Add(i, slot);
                }
            }
        }
        // Runs after the rebuild, so the placeholder reflects the new set of slots.
        RefreshNoPackage();
        RepositionRight();
    }

    private AnniversaryIapSlot GenerateRightSlot(AnniversaryIapMainInfo iapMainInfo)
    {
        // Re-pointed at the package prefab because the tabs share this pool.
        _itemPool.Initialize(_iapPackageItemPrefab, _iapPackageItemRoot);
        GameObject go = _itemPool.AddChild(_iapPackageTable.gameObject);
        NGUITools.SetActive(go, true);
        AnniversaryIapSlot slot = go.GetComponent<AnniversaryIapSlot>();
        slot.SetData(iapMainInfo);
        return slot;
    }

    private void RepositionRight()
    {
        _iapPackageTable.repositionNow = true;
        _iapPackageTable.Reposition();
        _iapPackageScrollView.ResetPosition();
    }

    private void ClearRightData()
    {
        foreach (var pair in _iapPackageItemDict)
        {
            pair.Value.ClearData();
            GameObject go = pair.Value.gameObject;
            go.SetActive(false);
            _itemPool.Release(go);
        }
        _iapPackageItemDict.Clear();
        _itemPool.Clear();
    }
}
