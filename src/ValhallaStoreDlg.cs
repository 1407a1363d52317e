/*
 * Runs the group shop dialog with two tabs: tab 0 lists stock that members buy with their own
 * coins, and tab 1 lists the configured catalogue that leaders restock with the group's crystals.
 * OnShow fetches current stock from the server, builds the category buttons and balance display,
 * and subscribes to user, store and alliance data changes; OnHide undoes all of this. Category
 * clicks, tab switches and data-change events all lead to UpdateShopUI or UpdateShopPickUI, which
 * discard every slot and rebuild the grid for the remembered category. One GameObjectPool creates
 * buy slots, pick slots and category buttons, so it is re-initialized with the right prefab before
 * each creation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DB;
using UI;
using I2.Loc;

public class ValhallaStoreDlg : UI.Dialog
{
    /// <summary>
    /// Activated only by the buy tab, when no buy slot matches the chosen category.
    /// </summary>
    [SerializeField] GameObject _objNoShopItem;
    /// <summary>
    /// Label and icon show the balance of whichever currency the selected tab spends;
    /// UpdateCurrency keeps them in step with the tab.
    /// </summary>
    [SerializeField] UILabel _labelItemCount;
    [SerializeField] UITexture _textureCurrencyItem;

    /// <summary>
    /// Exactly one of these two views is active at a time: the shop view for tab 0 and the pick
    /// view for tab 1.
    /// </summary>
    [SerializeField] GameObject _objShopView;
    [SerializeField] GameObject _objItemPickView;

    [SerializeField] UIButtonBar _buttonBar;

    /// <summary>
    /// Buy slots and pick slots are both parented to this one grid, so every rebuild clears both
    /// kinds first.
    /// </summary>
    [SerializeField] UIScrollView _scrollView;
    [SerializeField] UIGrid _grid;
    [SerializeField] GameObject _itemShopPickPrefab;
    [SerializeField] GameObject _itemShopBuyPrefab;

    [SerializeField] UIScrollView _categoryScrollView;
    [SerializeField] UITable _categoryTable;
    [SerializeField] GameObject _categoryPrefab;

    private long _currencyItemId;

    /// <summary>
    /// Slots are keyed by their position in the list being drawn, from 0 upward; the dictionaries
    /// hold the slots until the next clear.
    /// </summary>
    private Dictionary<int, ValhallaStoreBuySlot> _itemShopBuyDict = new Dictionary<int, ValhallaStoreBuySlot>();
    private Dictionary<int, ValhallaStorePickSlot> _itemShopPickDict = new Dictionary<int, ValhallaStorePickSlot>();

    /// <summary>
    /// Key -1 holds the "all" button, and keys 0 upward hold configured categories by their index
    /// in the config list.
    /// </summary>
    private Dictionary<int, Category> _categoryDict = new Dictionary<int, Category>();

    /// <summary>
    /// Shared by three prefabs; each Generate method calls Initialize with its own prefab and
    /// parent before AddChild.
    /// </summary>
    private GameObjectPool _itemPool = new GameObjectPool();

    /// <summary>
    /// Holds either the string "all" or a boxed long category id; refreshes after data changes
    /// reuse it, so the chosen filter survives them.
    /// </summary>
    private object _currentCategoryId = "all";

    public override void OnShow(UIControler.UIParameter orgParam = null)
    {
        base.OnShow(orgParam);

        // Every show starts on the buy tab; the refresh callback and UpdateCurrency below both
        // read this index.
        _buttonBar.SelectedIndex = 0;
        _buttonBar.OnSelectedHandler = OnSelectedHandler;

        _currencyItemId = ConfigManager.inst.DB_AllianceHeroHallShop.GetShopCurrencyItemId();

        UpdateCategory();
        UpdateCurrency();
        _currentCategoryId = "all";

        // Cached stock is cleared before the request. The buy list is drawn only after a
        // successful reply, and the this != null check (Unity's overloaded comparison) skips
        // drawing if the dialog object was destroyed meanwhile.
        DBManager.inst.DB_AllianceStore.Clear();
        RefreshStoreData((ret, data) =>
        {
            if (ret && this != null && _buttonBar.SelectedIndex == 0)
            {
                // Draws the remembered category: "all", unless one was chosen before the reply.
                UpdateShopUI(_currentCategoryId);
            }
        });

        // OnHide removes these same three handlers, so a hidden dialog gets no data-change calls.
        AddEventHandler();
    }

    public override void OnHide(UIControler.UIParameter orgParam = null)
    {
        base.OnHide(orgParam);

        // Detached so that tab changes while hidden start no rebuild or server request.
        _buttonBar.OnSelectedHandler = null;
        ClearCategory();
        ClearShopPickData();
        ClearShopBuyData();

        RemoveEventHandler();
    }

    /// <summary>
    /// The get-more button depends on the tab. On the buy tab it opens the smelter dialog. On the
    /// pick tab it first checks that the feature can open, then shows a confirm box whose OK opens
    /// the ceremony dialog.
    /// </summary>
    public void OnItemGetClick()
    {
        // buy goods/pick valhalla resource
        if (_buttonBar.SelectedIndex == 0)
        {
           UIManager.inst.OpenDlg("Valhalla/ValhallaStoreSmelterDlg");
        }
        else
        {
            // check deemed open
            if (!ValhallaPayload.Instance.CanOpenValhalla())
            {
                UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_hero_hall_not_there"), null, 3f, true);
                return;
            }

            // Key "0" fills the first placeholder of the localized description with the crystal
            // name.
            var hashpara = new Dictionary<string, string>();
            hashpara.Add("0", ValhallaPayload.Instance.SacrificeCrystalName);
            MessageBoxWith1Button.Parameter parameter = new MessageBoxWith1Button.Parameter();
            parameter.Title = Utils.XLAT("id_uppercase_confirm");
            parameter.Content = ScriptLocalization.GetWithPara("alliance_hero_hall_store_ceremony_needed_description", hashpara, true);
            parameter.Okay = Utils.XLAT("id_uppercase_okay");
            parameter.OkayCallback = () =>
            {
                // open sacrifice dialog
                ValhallaPayload.Instance.OpenValhallaFunction("Valhalla/ValhallaCeremonyDlg");
            };

            UIManager.inst.OpenPopup("MessageBoxWith1Button", parameter);
        }
    }

    public void OnBuyHistryClick()
    {
        ShowRecordByType(ValhallaStoreType.ValorCoin);
    }

    public void OnPickHistryClick()
    {
        ShowRecordByType(ValhallaStoreType.SacrificeCrystal);
    }

    /// <summary>
    /// Requests history for one currency: type 0 for coin purchases and 1 for crystal restocks. On
    /// success the raw reply is passed unchanged to the record popup; on failure nothing is shown.
    /// </summary>
    private void ShowRecordByType(ValhallaStoreType type)
    {
        Hashtable postData = new Hashtable();
        postData["uid"] = PlayerData.inst.uid;
        postData["type"] = type == ValhallaStoreType.ValorCoin ? 0 : 1;
        postData["store_type"] = "hallvalor";

        MessageHub.inst.GetPortByAction("allianceStore:getStoreHistory").SendRequest(postData, (bool ret, object data) =>
        {
            if (ret)
            {
                ValhallaStoreRecordPopup.Parameter parameter = new ValhallaStoreRecordPopup.Parameter();
                parameter.data = data;
                parameter.type = type;

                UIManager.inst.OpenPopup("Valhalla/ValhallaStoreRecordPopup", parameter);
            }
        });
    }

    /// <summary>
    /// Only the local player's changes count. They redraw the current tab and the balance; the key
    /// passed is a fresh empty one because OnAllianceStoreDataChanged ignores it.
    /// </summary>
    private void OnUserDataChanged(long userId)
    {
        if (PlayerData.inst.uid == userId)
        {
            OnAllianceStoreDataChanged(new AllianceStoreDataKey());
            UpdateCurrency();
        }
    }

    private void AddEventHandler()
    {
        DBManager.inst.DB_User.onDataChanged += OnUserDataChanged;
        DBManager.inst.DB_AllianceStore.onDataChanged += OnAllianceStoreDataChanged;
        DBManager.inst.DB_Alliance.onDataChanged += OnAllianceDataChanged;
    }

    private void RemoveEventHandler()
    {
        DBManager.inst.DB_User.onDataChanged -= OnUserDataChanged;
        DBManager.inst.DB_AllianceStore.onDataChanged -= OnAllianceStoreDataChanged;
        DBManager.inst.DB_Alliance.onDataChanged -= OnAllianceDataChanged;
    }

    /// <summary>
    /// Ignores which entry changed and rebuilds the whole active tab for the remembered category.
    /// </summary>
    private void OnAllianceStoreDataChanged(AllianceStoreDataKey dataKey)
    {
        if (_buttonBar.SelectedIndex == 0)
        {
            UpdateShopUI(_currentCategoryId);
        }
        else
        {
            UpdateShopPickUI(_currentCategoryId);
        }
    }

    /// <summary>
    /// Only the player's own alliance counts. Its crystals and level drive the pick slots' price
    /// colour and locks, so both the tab and the balance are redrawn.
    /// </summary>
    private void OnAllianceDataChanged(long allianceId)
    {
        if (PlayerData.inst.allianceId == allianceId)
        {
            OnAllianceStoreDataChanged(new AllianceStoreDataKey());
            UpdateCurrency();
        }
    }

    /// <summary>
    /// Switching to tab 0 refetches stock from the server before drawing, as OnShow does. Tab 1
    /// draws straight from static config and needs no request. The balance updates at once for
    /// either tab.
    /// </summary>
    private void OnSelectedHandler(int pickedIndex)
    {
        if (pickedIndex == 0)
        {
            DBManager.inst.DB_AllianceStore.Clear();
            RefreshStoreData((ret, data) =>
            {
                if (ret && this != null && _buttonBar.SelectedIndex == 0)
                {
                    UpdateShopUI(_currentCategoryId);
                }
            });
        }
        else
        {
            UpdateShopPickUI(_currentCategoryId);
        }
        UpdateCurrency();
    }

    /// <summary>
    /// On the buy tab this shows the player's own coins, and on the pick tab the alliance's
    /// crystals. It falls back to "0" when the player has no alliance.
    /// </summary>
    private void UpdateCurrency()
    {
        if (_buttonBar.SelectedIndex == 0)
        {
             BuilderFactory.Instance.HandyBuild(_textureCurrencyItem, 
                ValhallaPayload.Instance.ValorCoinImagePath, null, true, true);
            _labelItemCount.text = Utils.FormatThousands(PlayerData.inst.userData.ValorCoin.ToString());
        }
        else
        {
           BuilderFactory.Instance.HandyBuild(_textureCurrencyItem, 
                ValhallaPayload.Instance.SacrificeCrystalImagePath, null, true, true);

            if( PlayerData.inst.allianceData != null)
            {
               _labelItemCount.text = Utils.FormatThousands(PlayerData.inst.allianceData.SacrificeCrystal.ToString());
            }
            else
            {
                _labelItemCount.text = "0";
            }

        }
    }

    /// <summary>
    /// Requests the items stocked in the "hallvalor" store; the callback gets the server's success
    /// flag and reply.
    /// </summary>
    private void RefreshStoreData(System.Action<bool, object> callback)
    {
        Hashtable param = new Hashtable();
        param.Add("store_type", "hallvalor");
        MessageHub.inst.GetPortByAction("AllianceStore:getAllianceStoreItems").SendRequest(param, callback);
    }

    /// <summary>
    /// Draws the buy tab. It takes the player's store entries for this store, keeps those whose
    /// config row has the chosen category, and makes one buy slot per entry kept. Example: for
    /// entries in categories 2, 3 and 2 with categoryId 2, two slots are made. Entries without a
    /// config row still appear under "all" but in no filtered view.
    /// </summary>
    private void UpdateShopUI(object categoryId)
    {
        _currentCategoryId = categoryId;

        NGUITools.SetActive(_objShopView, true);
        NGUITools.SetActive(_objItemPickView, false);

        List<AllianceStoreData> storeDataList = new List<AllianceStoreData>();
        List<AllianceStoreData> myStoreDataList = DBManager.inst.DB_AllianceStore.GetMyAllianceStoreDataListByType("hallvalor");
        if (categoryId.ToString() == "all")
        {
            storeDataList = myStoreDataList;
        }
        else
        {
            for (int i = 0; i < myStoreDataList.Count; i++)
            {
                AllianceHeroHallShopInfo info = ConfigManager.inst.DB_AllianceHeroHallShop.Get(myStoreDataList[i]);
                // The (long) cast unboxes, so any category id other than "all" must arrive as a
                // boxed long.
                if (info != null && info.categoryId == (long)categoryId)
                {
                    storeDataList.Add(myStoreDataList[i]);
                }
            }
        }
        // Both kinds are cleared because buy and pick slots share the grid and the pool.
        ClearShopPickData();
        ClearShopBuyData();
        for (int i = 0; i < storeDataList.Count; i++)
        {
            ValhallaStoreBuySlot slot = GenerateShopBuySlot();
            slot.SetData(storeDataList[i]);
            _itemShopBuyDict.Add(i, slot);
        }

        // The empty-state object shows exactly when zero slots were made.
        NGUITools.SetActive(_objNoShopItem, _itemShopBuyDict.Count <= 0);

        // Runs after all slots exist, so the grid lays them out in one pass.
        Reposition();
    }

    /// <summary>
    /// Draws the pick tab from the static shop config rather than from server stock, so every
    /// configured item appears, locked or not. A null list leaves the grid empty, and unlike the
    /// buy tab no empty-state object is shown.
    /// </summary>
    private void UpdateShopPickUI(object categoryId)
    {
        _currentCategoryId = categoryId;

        NGUITools.SetActive(_objShopView, false);
        NGUITools.SetActive(_objItemPickView, true);

        List<AllianceHeroHallShopInfo> shopInfoList = null;
        if (categoryId.ToString() == "all")
        {
            shopInfoList = ConfigManager.inst.DB_AllianceHeroHallShop.GetInfoList();
        }
        else
        {
            shopInfoList = ConfigManager.inst.DB_AllianceHeroHallShop.GetInfoListByCategoryId((long)categoryId);
        }


        ClearShopPickData();
        ClearShopBuyData();

        if (shopInfoList != null)
        {
            for (int i = 0; i < shopInfoList.Count; i++)
            {
                ValhallaStorePickSlot slot = GenerateShopPickSlot();
                slot.SetData(shopInfoList[i]);
                _itemShopPickDict.Add(i, slot);
            }
        }

        Reposition();
    }

    /// <summary>
    /// Rebuilds the category buttons with "all" first, then one button per configured category id
    /// that has a category config row; ids without a row get no button.
    /// </summary>
    private void UpdateCategory()
    {
        ClearCategory();

        var categoryItem = GenerateCategory();
        categoryItem.SetData("all", "item_uppercase_all_title", false);
        _categoryDict.Add(-1, categoryItem);

        List<long> shopCategoryIdList = ConfigManager.inst.DB_AllianceHeroHallShop.GetShopCategoryIdList();
        for (int i = 0; i < shopCategoryIdList.Count; i++)
        {
            AllianceHeroHallCategoryInfo info = ConfigManager.inst.DB_AllianceHeroHallCategory.Get(shopCategoryIdList[i]);
            if (info != null)
            {
                var shopCategory = GenerateCategory();
                shopCategory.SetData(shopCategoryIdList[i], info.name, false);
                // Keys are list indices, so a skipped id leaves a gap in the keys rather than
                // shifting later ones.
                _categoryDict.Add(i, shopCategory);
            }
        }
        RepositionCategory();
    }

    /// <summary>
    /// Each pick slot is deactivated and released to the pool, then the dictionary is emptied so
    /// the next build starts again from key 0.
    /// </summary>
    private void ClearShopPickData()
    {
        foreach (var kvp in _itemShopPickDict)
        {
            var go = kvp.Value.gameObject;
            go.SetActive(false);
            _itemPool.Release(go);
        }

        _itemShopPickDict.Clear();
        _itemPool.Clear();
    }

    private void ClearShopBuyData()
    {
        foreach (var kvp in _itemShopBuyDict)
        {
            var go = kvp.Value.gameObject;
            go.SetActive(false);
            _itemPool.Release(go);
        }

        _itemShopBuyDict.Clear();
        _itemPool.Clear();
    }

    /// <summary>
    /// Lays out the grid at once, flags NGUI to lay it out again on its next update, then resets
    /// the scroll view's position.
    /// </summary>
    private void Reposition()
    {
        _grid.repositionNow = true;
        _grid.Reposition();

        _scrollView.ResetPosition();
    }

    /// <summary>
    /// The shared pool is pointed at the pick prefab under the grid before an instance is taken;
    /// GetComponent returns null if that prefab has no ValhallaStorePickSlot.
    /// </summary>
    private ValhallaStorePickSlot GenerateShopPickSlot()
    {
        _itemPool.Initialize(_itemShopPickPrefab, _grid.gameObject);

        var instance = _itemPool.AddChild(_grid.gameObject);
        instance.SetActive(true);

        ValhallaStorePickSlot slot = instance.GetComponent<ValhallaStorePickSlot>();
        return slot;
    }

    private ValhallaStoreBuySlot GenerateShopBuySlot()
    {
        _itemPool.Initialize(_itemShopBuyPrefab, _grid.gameObject);

        var instance = _itemPool.AddChild(_grid.gameObject);
        instance.SetActive(true);

        ValhallaStoreBuySlot slot = instance.GetComponent<ValhallaStoreBuySlot>();
        return slot;
    }

    /// <summary>
    /// Each button is unsubscribed before it is released, so a pooled button reused later does not
    /// still call OnCategoryClicked.
    /// </summary>
    private void ClearCategory()
    {
        foreach (var kvp in _categoryDict)
        {
            kvp.Value.OnCategoryClicked -= OnCategoryClicked;
            var go = kvp.Value.gameObject;
            go.SetActive(false);
            _itemPool.Release(go);
        }

        _categoryDict.Clear();
        _itemPool.Clear();
    }

    private void RepositionCategory()
    {
        _categoryTable.repositionNow = true;
        _categoryTable.Reposition();

        _categoryScrollView.ResetPosition();
    }

    /// <summary>
    /// Every category button made here is subscribed to OnCategoryClicked; ClearCategory is the
    /// matching unsubscribe.
    /// </summary>
    private Category GenerateCategory()
    {
        _itemPool.Initialize(_categoryPrefab, _categoryTable.gameObject);

        var instance = _itemPool.AddChild(_categoryTable.gameObject);
        instance.SetActive(true);

        Category category = instance.GetComponent<Category>();
        category.OnCategoryClicked += OnCategoryClicked;
        return category;
    }

    /// <summary>
    /// Stores the chosen category and redraws the active tab with it. On the buy tab this uses the
    /// cached store data and sends no server request.
    /// </summary>
    private void OnCategoryClicked(object categoryId)
    {
        _currentCategoryId = categoryId;
        if (_buttonBar.SelectedIndex == 0)
        {
            UpdateShopUI(categoryId);
        }
        else
        {
            UpdateShopPickUI(categoryId);
        }
    }
}
