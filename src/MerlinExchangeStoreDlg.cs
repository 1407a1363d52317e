/*
 * Builds the event-coin exchange shop: a header with the player's coin balance, a column of
 * category buttons, and a table of shop item slots drawn from shop config. On creation it loads
 * the category list, subscribes to user data updates, fills the header, builds one button per
 * category and then shows every item. Clicking a category button rebuilds the item table with only
 * that category's entries, sorted by priority. Item slots and category buttons are spawned from
 * one GameObjectPool, which is pointed at the matching prefab before each spawn.
 */
using System.Collections.Generic;
using DB;
using UI;
using UnityEngine;


public class MerlinExchangeStoreDlg : Dialog
{
    [SerializeField] private UILabel _labelMerlinCoinCount;
    [SerializeField] private UITexture _textureMerlinCoin;
    [SerializeField] private UIScrollView _scrollView;
    [SerializeField] private UITable _table;
    [SerializeField] private GameObject _itemPrefab;

    [SerializeField] private UIScrollView _categoryScrollView;
    [SerializeField] private UITable _categoryTable;
    [SerializeField] private GameObject _categoryPrefab;

    private List<string> _merlinShopItemCategories;

    /// <summary>
    /// Visible item slots keyed by display position 0..n-1. ClearData always empties it before a
    /// rebuild, so Add never meets an existing key.
    /// </summary>
    private Dictionary<int, MerlinExchangeSlot> _itemDict = new Dictionary<int, MerlinExchangeSlot>();
    private GameObjectPool _itemPool = new GameObjectPool();

    /// <summary>
    /// Category buttons keyed by their index in _merlinShopItemCategories.
    /// </summary>
    private Dictionary<int, MerlinTrialsExchangeCatalog> _categoryDict = new Dictionary<int, MerlinTrialsExchangeCatalog>();


    public override void OnCreate(UIControler.UIParameter orgParam)
    {
        base.OnCreate(orgParam);

        _merlinShopItemCategories = ConfigManager.inst.DB_MerlinTrialsShop.GetCategoryList();

        AddEventHandler();
        ShowMainContent();
        UpdateCategory();
        UpdateUI();
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);

        ClearData();
        RemoveEventHandler();
    }

    private void ShowMainContent()
    {
        _labelMerlinCoinCount.text = Utils.FormatThousands(PlayerData.inst.userData.MerlinCoin.ToString());

        BuilderFactory.Instance.HandyBuild(_textureMerlinCoin, MerlinTrialsPayload.Instance.MerlinCoinImagePath);
    }

    private void UpdateCategory()
    {
        ClearCategory();

        for (int i = 0; i < _merlinShopItemCategories.Count; i++)
        {
            MerlinTrialsExchangeCatalog slot = GenerateCategory(_merlinShopItemCategories[i]);
            _categoryDict.Add(i, slot);
        }

        RepositionCategory();
    }

    /// <summary>
    /// Rebuilds the item table for one category. The reserved value "all" shows every entry. Any
    /// other value keeps only entries whose category string matches exactly, so a name that differs
    /// in case or spacing yields an empty table.
    /// </summary>
    private void UpdateUI(string category = "all")
    {
        ClearData();

        List<MerlinTrialsShopInfo> shopInfoList = ConfigManager.inst.DB_MerlinTrialsShop.GetInfoList();
        List<MerlinTrialsShopInfo> shopCategoryInfoList = new List<MerlinTrialsShopInfo>();

        switch (category)
        {
            case "all":
                shopCategoryInfoList = shopInfoList;
                break;

            default:
                for (int i = 0; i < shopInfoList.Count; i++)
                {
                    if (shopInfoList[i].category == category)
                    {
                        shopCategoryInfoList.Add(shopInfoList[i]);
                    }
                }
                break;

        }

        // Ascending priority: entries with priorities 3, 1, 2 are laid out in the order 1, 2, 3.
        shopCategoryInfoList.Sort((a, b) => { return a.priority.CompareTo(b.priority); });

        for (int i = 0; i < shopCategoryInfoList.Count; i++)
        {
            MerlinExchangeSlot slot = GenerateSlot(shopCategoryInfoList[i]);
            _itemDict.Add(i, slot);
        }

        Reposition();
    }

    private void AddEventHandler()
    {
        DBManager.inst.DB_User.onDataUpdate += OnUserDataUpdate;
    }

    private void RemoveEventHandler()
    {
        DBManager.inst.DB_User.onDataUpdate -= OnUserDataUpdate;
    }

    /// <summary>
    /// Only an update for the local player redraws the coin balance, but RefreshUI runs on every
    /// visible slot whatever the user id.
    /// </summary>
    private void OnUserDataUpdate(long userId)
    {
        if (userId == PlayerData.inst.uid)
        {
            ShowMainContent();
        }

        foreach (var value in _itemDict)
        {
            value.Value.RefreshUI();
        }
    }

    /// <summary>
    /// Hides each item slot and returns it to the pool before emptying the dictionary. Category
    /// buttons in _categoryDict are handled only by ClearCategory.
    /// </summary>
    private void ClearData()
    {
        foreach (var pair in _itemDict)
        {
            GameObject item = (pair.Value as MonoBehaviour).gameObject;
            item.SetActive(false);
            _itemPool.Release(item);
        }

        _itemDict.Clear();
        _itemPool.Clear();
    }

    private void Reposition()
    {
        // repositionNow also flags the table to lay out again on NGUI's next update, and
        // ResetPosition then snaps the scroll view back to its start for the new content.
        _table.repositionNow = true;
        _table.Reposition();
        _scrollView.ResetPosition();
    }

    private MerlinExchangeSlot GenerateSlot(MerlinTrialsShopInfo shopInfo)
    {
        // The pool also spawns category buttons, so it is pointed at the item prefab and table
        // before every item spawn.
        _itemPool.Initialize(_itemPrefab, _table.gameObject);
        GameObject go = _itemPool.AddChild(_table.gameObject);
        go.SetActive(true);

        MerlinExchangeSlot exchangeSlot = go.GetComponent<MerlinExchangeSlot>();
        exchangeSlot.SetData(shopInfo);

        return exchangeSlot;
    }

    private void ClearCategory()
    {
        foreach (var pair in _categoryDict)
        {
            MerlinTrialsExchangeCatalog slot = pair.Value;
            // Unhooks the click handler before the button is recycled, so a reused object does not
            // call OnCategoryClicked more than once.
            slot.OnCategoryClicked -= OnCategoryClicked;

            GameObject item = (pair.Value as MonoBehaviour).gameObject;
            item.SetActive(false);
            _itemPool.Release(item);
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

    private MerlinTrialsExchangeCatalog GenerateCategory(string category)
    {
        _itemPool.Initialize(_categoryPrefab, _categoryTable.gameObject);
        GameObject go = _itemPool.AddChild(_categoryTable.gameObject);
        go.SetActive(true);

        MerlinTrialsExchangeCatalog exchangeSlot = go.GetComponent<MerlinTrialsExchangeCatalog>();
        exchangeSlot.SetData(category);
        // Each button reports its category string, and OnCategoryClicked passes it straight to
        // UpdateUI.
        exchangeSlot.OnCategoryClicked += OnCategoryClicked;

        return exchangeSlot;
    }

    private void OnCategoryClicked(string category)
    {
        UpdateUI(category);
    }
}
