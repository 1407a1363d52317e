/*
 * Runs the exchange screen. On open it empties the shared pick dictionary in ValhallaPayload (item
 * id to chosen count), builds the category tabs, and fills two views: the pick list of owned items
 * and the list of items already chosen. The pick popup and the chosen-item slots change that
 * dictionary and raise OnSmelterDataChanged. This dialog listens for that event to redraw the
 * chosen list, the estimated reward and the send button. On send it posts the dictionary to the
 * server and, on success, empties it and redraws everything.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using DB;
using UI;
using UnityEngine;

public class ValhallaStoreSmelterDlg : Dialog
{
    [SerializeField] private UILabel _dlgTitle;
    [SerializeField] private UILabel _labelValor;
    [SerializeField] private UITexture _textureValor;
    [SerializeField] private UILabel _labelSmelterValor;
    [SerializeField] private UITexture _textureSmelterValor;
    [SerializeField] private UIButton _buttonSmelter;
    [SerializeField] private UIScrollView _categoryScrollView;
    [SerializeField] private UITable _categoryTable;
    [SerializeField] private GameObject _categoryPrefab;
    [SerializeField] private ValhallaStoreSmelterView _smelterView;
    [SerializeField] private ValhallaStoreSmelterPickView _smelterPickView;

    /// <summary>
    /// Tabs by key: the "all" tab is stored under -1 and each configured category under its index
    /// in the id list. The keys are only used to release every tab in ClearCategory.
    /// </summary>
    private Dictionary<int, Category> _categoryDict = new Dictionary<int, Category>();
    private GameObjectPool _itemPool = new GameObjectPool();
    /// <summary>
    /// Either the string "all" or the id a tab passed back. It is reused after a successful send to
    /// rebuild the pick list for the same tab.
    /// </summary>
    private System.Object _currentCategoryId = "all";

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
        // Clearing the dictionary before any drawing keeps picks from an earlier opening out of
        // the estimate, the chosen list and the button state.
        ValhallaPayload.Instance.SmelterItemDict.Clear();
        _dlgTitle.text = Utils.XLAT("id_hero_hall_exchange");
        UpdateCurrency();
        UpdateSmelterCurrency();
        UpdateCategory();
        UpdateUI("all");
        UpdateButtonStatus();
        // Handlers are attached once per open and detached in OnClose. Without the detach, a
        // closed dialog would still run its updates.
        AddEventHandler();
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
        ClearCategory();
        RemoveEventHandler();
        _smelterView.Hide();
        _smelterPickView.Hide();
    }

    private void AddEventHandler()
    {
        ValhallaPayload.Instance.OnSmelterDataChanged += OnSmelterDataChanged;
        DBManager.inst.DB_User.onDataChanged += OnUserDataChanged;
    }

    private void RemoveEventHandler()
    {
        ValhallaPayload.Instance.OnSmelterDataChanged -= OnSmelterDataChanged;
        DBManager.inst.DB_User.onDataChanged -= OnUserDataChanged;
    }

    private void OnSmelterDataChanged(AllianceHeroHallSmelterInfo smelterInfo)
    {
        // Any change to the picks, from the popup confirming a count or a slot being cancelled,
        // rebuilds the chosen list, the estimate and the button.
        _smelterView.Show();
        UpdateSmelterCurrency();
        UpdateButtonStatus();
    }

    private void OnUserDataChanged(long userId)
    {
        if (userId == PlayerData.inst.uid)
        {
        }
    }

    private void UpdateButtonStatus()
    {
        // Sending is possible only when the shared dictionary holds at least one entry.
        _buttonSmelter.isEnabled = (ValhallaPayload.Instance.SmelterItemDict.Count > 0);
    }


    private void UpdateCurrency()
    {
         _labelValor.text = Utils.FormatThousands(PlayerData.inst.userData.ValorCoin.ToString());
         BuilderFactory.Instance.HandyBuild(_textureValor, ValhallaPayload.Instance.ValorCoinImagePath, null);
    }

    private void UpdateSmelterCurrency()
    {
        _labelSmelterValor.text = "x" + Utils.FormatThousands(GetTotalSmelterCount().ToString());
        BuilderFactory.Instance.HandyBuild(_textureSmelterValor, ValhallaPayload.Instance.ValorCoinImagePath, null);
    }

    // [估算值能量币]                                      
    //   当 熔铸[id_hero_hall_exchange] 页签下物品列表的物品 > 0
    //     计算 遍历 ValhallaPayload.Instance.SmelterItemDict[itemId (物品ID), count(数量)]                 
    //       从 AllianceHeroHallSmelter 表中得到 itemId 拉到 发放能量币
    //       能量币 =  发放能量币 *  count

    private long GetTotalSmelterCount()
    {
        // Example: item A gives 5 coins per unit with 3 picked, and item B gives 2 per unit with
        // 10 picked, so the total is 15 + 20 = 35. An item with no config row adds nothing.
        long totalSmelteValor = 0;
        foreach(KeyValuePair<long,long> kv in ValhallaPayload.Instance.SmelterItemDict)
        {
            AllianceHeroHallSmelterInfo info = ConfigManager.inst.DB_AllianceHeroHallSmelter.GetByItemId(kv.Key);
            if (info != null)
            {
                totalSmelteValor += info.rewardValorCoinPriceValue * kv.Value;
            }
        }
        return totalSmelteValor;
    }

    public void OnSmelterButtonClick()
    {
        // The server receives the picks as a "goods" table keyed by item id with the chosen count
        // as the value.
        Hashtable goodsHashTable = new Hashtable();
        foreach(KeyValuePair<long,long> kv in ValhallaPayload.Instance.SmelterItemDict)
        {
            goodsHashTable.Add(kv.Key,kv.Value);
        }

        Hashtable postData = new Hashtable();
        postData.Add("uid", PlayerData.inst.uid);
        postData.Add("goods", goodsHashTable);
        // The estimate is taken before the request because the callback empties the dictionary.
        // The collect effect then shows this saved amount.
        long totalSmelteValor = GetTotalSmelterCount();
        MessageHub.inst.GetPortByAction("AllianceStore:smeltingGoods").SendRequest(postData, (bool ret, object data) =>
        {
            // The `this != null` check uses Unity's destroyed-object comparison, so nothing runs
            // if the dialog was destroyed while waiting. After a failure the picks stay as they
            // were.
            if (ret && (this != null))
            {
                ValhallaPayload.Instance.SmelterItemDict.Clear();
                ValhallaPayload.Instance.ShowCollectEffect(ValhallaPayload.Instance.ValorCoinImagePath, totalSmelteValor);
                _smelterView.Show();
                _smelterPickView.Show(_currentCategoryId);
                UpdateSmelterCurrency();
                UpdateButtonStatus();
            
                // The owned-coin label refreshes 2.5 seconds later rather than at once. The same
                // destroyed check guards the delayed call.
                Utils.ExecuteInSecs(2.5f,()=>{
                    if (this != null)
                    {
                        UpdateCurrency();
                    }                
                }); 
            }
        }, true);
    }

    private void UpdateUI(System.Object categoryId)
    {
        // Records the tab, then rebuilds both lists. Called on open and from tab clicks.
        _currentCategoryId = categoryId;
        _smelterPickView.Show(categoryId);
        _smelterView.Show();
    }

    // * [Category - id_category_all]为全部分类 使用写死的分类栏位,不需要读表
    // * [Category - AllianceHeroHallSmelter[分类ID不重複]]时
    // * 拉表 AllianceHeroHallCategory 找到对应ID的熔铸物品分类

    private void UpdateCategory()
    {
        // Tabs are rebuilt from nothing each time, so earlier tabs are released first.
        ClearCategory();
        
        Category category = GenerateCategory();
        category.SetData("all", "item_uppercase_all_title");
        // The fixed "all" tab needs no table lookup. Its -1 key cannot clash with list indices,
        // which start at 0.
        _categoryDict.Add(-1, category);
        List<long> idList = ConfigManager.inst.DB_AllianceHeroHallSmelter.GetSmelterCategoryIdList();
        for (int i = 0; i < idList.Count; i++)
        {
            AllianceHeroHallCategoryInfo info = ConfigManager.inst.DB_AllianceHeroHallCategory.Get(idList[i]);
            if (info != null)
            {
                Category categoryObj = GenerateCategory();
                categoryObj.SetData(idList[i], info.name);
                // Ids with no category row are skipped, which leaves gaps in the index keys.
                _categoryDict.Add(i, categoryObj);
            }
        }
        RepositionCategory();
    }

    private void ClearCategory()
    {
        foreach (KeyValuePair<int, Category> kvp in _categoryDict)
        {
            // The click handler is removed before release so that a pooled object reused later
            // does not fire this handler twice.
            kvp.Value.OnCategoryClicked -= OnCategoryClicked;
            GameObject obj = kvp.Value.gameObject;
            obj.SetActive(false);
            _itemPool.Release(obj);
        }
        _categoryDict.Clear();
        _itemPool.Clear();
    }

    private void RepositionCategory()
    {
        // The table repositions first and the scroll view resets afterwards, so the reset works on
        // the final layout and the list starts at its top.
        _categoryTable.repositionNow = true;
        _categoryTable.Reposition();
        _categoryScrollView.ResetPosition();
    }

    private Category GenerateCategory()
    {
        // Initialize is called before every AddChild with the same prefab and parent.
        _itemPool.Initialize(_categoryPrefab, _categoryTable.gameObject);
        GameObject obj = _itemPool.AddChild(_categoryTable.gameObject);
        obj.SetActive(true);
        var ctrl = obj.GetComponent<Category>();
        ctrl.OnCategoryClicked += OnCategoryClicked;

        return ctrl;
    }

    private void OnCategoryClicked(System.Object categoryId)
    {
        // The id is set here and again inside UpdateUI.
        _currentCategoryId = categoryId;
        UpdateUI(_currentCategoryId);
    }
}
