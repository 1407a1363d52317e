/*
 * Runs the mystery shop popup: a countdown to the shop's end, a table of purchasable offers, and a
 * left panel showing the selected offer's icon, name, description and reward items. On show it
 * reads an optional event entry id, ticks the countdown every second, and fills the offer table
 * while the panel shows a hint. Pressing an offer slot calls back into OnItemPressed, which fills
 * the panel and rebuilds the reward grid. Offer slots and reward slots share one GameObjectPool,
 * which is re-initialized with the offer or reward prefab before each group is spawned.
 */
using System.Collections.Generic;
using DB;
using UI;
using UnityEngine;


public class MerlinMysteryStorePopup : Popup
{
    public class Parameter : PopupParameter
    {
        /// <summary>
        /// Event entry id whose own offer list replaces the full mystery shop list. Zero or an id
        /// with no config entry keeps the full list.
        /// </summary>
        public int merlinTrialsMainId;
    }

    [SerializeField] private UILabel _labelExpiredTime;
    [SerializeField] private ItemIconRenderer _itemIcon;
    [SerializeField] private UILabel _labelItemName;
    [SerializeField] private UILabel _labelItemDescription;
    [SerializeField] private UILabel _labelNoSelectedHint;
    [SerializeField] private UISprite _spriteSelectedFrame;
    [SerializeField] private UIScrollView _scrollView;
    [SerializeField] private UITable _table;
    [SerializeField] private GameObject _itemPrefab;
    [SerializeField] private UIScrollView _rewardScrollView;
    [SerializeField] private UIGrid _rewardGrid;
    [SerializeField] private GameObject _rewardItemPrefab;

    private int _merlinTrialsMainId;

    private Dictionary<int, MerlinMysterySlot> _itemDict = new Dictionary<int, MerlinMysterySlot>();
    /// <summary>
    /// Reward slots keyed by parsed item id.
    /// </summary>
    private Dictionary<long, MerlinTrialsRewardSlot> _rewardItemDict = new Dictionary<long, MerlinTrialsRewardSlot>();
    private GameObjectPool _itemPool = new GameObjectPool();

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);

        Parameter parameter = orgParam as Parameter;
        if (parameter != null)
        {
            _merlinTrialsMainId = parameter.merlinTrialsMainId;
        }

        AddEventHandler();
        // Fills the countdown at once, so the label is not left with stale text until the first
        // second tick.
        OnSecond(0);
        UpdateUI();
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);

        HideLeftContent();
        ClearReward();
        ClearData();
        RemoveEventHandler();
    }

    public void OnClosePressed()
    {
        UIManager.inst.ClosePopup(ID);
    }

    private void AddEventHandler()
    {
        Oscillator.Instance.secondEvent += OnSecond;
    }

    private void RemoveEventHandler()
    {
        Oscillator.Instance.secondEvent -= OnSecond;
    }

    private void OnSecond(int time)
    {
        // Remaining time is the shop's end timestamp minus the current server timestamp. For
        // example, an end of 5000 and a server time of 4940 passes 60 to FormatTime.
        _labelExpiredTime.text = Utils.FormatTime(MerlinTrialsHelper.inst.GetMysteryShopEndTime() - NetServerTime.inst.ServerTimestamp, true, false, true);
    }

    private void UpdateUI()
    {
        // Points the shared pool at the offer prefab before ClearData and GenerateSlot use it,
        // because ShowReward may have switched it to the reward prefab.
        _itemPool.Initialize(_itemPrefab, _table.gameObject);
        ClearData();

        List<MerlinTrialsShopSpecificInfo> shopInfoList = ConfigManager.inst.DB_MerlinTrialsShopSpecific.GetInfoList();

        // When the id resolves to an entry, that entry's list is used even if it is null, and a
        // null list leaves the table empty.
        if (_merlinTrialsMainId > 0)
        {
            MerlinTrialsMainInfo merlinTrialsMainInfo = ConfigManager.inst.DB_MerlinTrialsMain.Get(_merlinTrialsMainId);

            if (merlinTrialsMainInfo != null)
            {
                shopInfoList = merlinTrialsMainInfo.MerlinTrialsIapInfoList;
            }
        }

        if (shopInfoList != null)
        {
            for (int i = 0; i < shopInfoList.Count; i++)
            {
                MerlinMysterySlot slot = GenerateSlot(shopInfoList[i]);
                _itemDict.Add(i, slot);
            }
        }

        Reposition();

        _labelNoSelectedHint.text = Utils.XLAT("trial_mystery_shop_no_good");

        // Rebuilding the table drops any earlier selection, so the panel returns to the hint.
        HideLeftContent();
    }

    private void HideLeftContent()
    {
        NGUITools.SetActive(_labelNoSelectedHint.gameObject, true);
        NGUITools.SetActive(_spriteSelectedFrame.gameObject, false);
        NGUITools.SetActive(_itemIcon.gameObject, false);
        NGUITools.SetActive(_labelItemName.gameObject, false);
        NGUITools.SetActive(_labelItemDescription.gameObject, false);

    }

    /// <summary>
    /// A null offer still switches the panel to its detail view with the previous icon and texts
    /// left in place, and ShowReward then draws an empty grid.
    /// </summary>
    private void ShowLeftContent(MerlinTrialsShopSpecificInfo shopInfo)
    {
        if (shopInfo != null)
        {
            _itemIcon.SetData(shopInfo.ImagePath, string.Empty);
            _labelItemName.text = shopInfo.Name;
            _labelItemDescription.text = shopInfo.Description;
        }

        NGUITools.SetActive(_labelNoSelectedHint.gameObject, false);
        NGUITools.SetActive(_spriteSelectedFrame.gameObject, true);
        NGUITools.SetActive(_itemIcon.gameObject, true);
        NGUITools.SetActive(_labelItemName.gameObject, true);
        NGUITools.SetActive(_labelItemDescription.gameObject, true);

        ShowReward(shopInfo);
    }

    private void ShowReward(MerlinTrialsShopSpecificInfo shopInfo)
    {
        _itemPool.Initialize(_rewardItemPrefab, _rewardGrid.gameObject);

        ClearReward();

        if (shopInfo != null && shopInfo.rewards != null && shopInfo.rewards.rewards != null)
        {
            foreach (KeyValuePair<string, int> rewards in shopInfo.rewards.rewards)
            {
                // Reward keys are item ids stored as strings. A key that fails to parse leaves
                // itemId at 0, while its count is kept.
                long itemId = 0;
                int itemCount = rewards.Value;
                long.TryParse(rewards.Key, out itemId);

                MerlinTrialsRewardSlot slot = GenerateRewardSlot(itemId, itemCount);

                // Keys that parse to the same id, such as two unparseable keys, would make Add
                // throw. Only the first slot for each id is recorded.
                if (!_rewardItemDict.ContainsKey(itemId))
                {
                    _rewardItemDict.Add(itemId, slot);
                }
            }
        }

        RepositionReward();
    }

    private void ClearReward()
    {
        foreach (var pair in _rewardItemDict)
        {
            GameObject item = (pair.Value as MonoBehaviour).gameObject;
            item.SetActive(false);
            _itemPool.Release(item);
        }

        _rewardItemDict.Clear();
        _itemPool.Clear();
    }

    private void RepositionReward()
    {
        _rewardGrid.repositionNow = true;
        _rewardGrid.Reposition();
        _rewardScrollView.ResetPosition();
    }

    private MerlinTrialsRewardSlot GenerateRewardSlot(long itemId, int count)
    {
        // Relies on ShowReward having initialized the pool with the reward prefab and grid.
        GameObject go = _itemPool.AddChild(_rewardGrid.gameObject);
        go.SetActive(true);

        MerlinTrialsRewardSlot rewardSlot = go.GetComponent<MerlinTrialsRewardSlot>();
        rewardSlot.SetData(itemId, count, false);

        return rewardSlot;
    }

    private void OnItemPressed(MerlinTrialsShopSpecificInfo shopInfo)
    {
        ShowLeftContent(shopInfo);
    }

    private void ClearData()
    {
        foreach (var pair in _itemDict)
        {
            MerlinMysterySlot slot = pair.Value;
            // Unhooks OnItemPressed before the slot is recycled, so a reused slot does not report
            // presses twice.
            slot.OnItemPressCallback -= OnItemPressed;

            GameObject item = (pair.Value as MonoBehaviour).gameObject;
            item.SetActive(false);
            _itemPool.Release(item);
        }

        _itemDict.Clear();
        _itemPool.Clear();
    }

    private void Reposition()
    {
        _table.repositionNow = true;
        _table.Reposition();
        _scrollView.ResetPosition();
    }

    private MerlinMysterySlot GenerateSlot(MerlinTrialsShopSpecificInfo shopInfo)
    {
        // Relies on UpdateUI having initialized the pool with the offer prefab and table.
        GameObject go = _itemPool.AddChild(_table.gameObject);
        go.SetActive(true);

        MerlinMysterySlot mysterySlot = go.GetComponent<MerlinMysterySlot>();
        mysterySlot.SetData(shopInfo);
        mysterySlot.OnItemPressCallback += OnItemPressed;

        return mysterySlot;
    }
}
