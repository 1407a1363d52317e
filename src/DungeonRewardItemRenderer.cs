/*
 * Renders one ranking reward tier: a title with the rank number and a row of reward items drawn
 * from a GameObject pool under the table. SetData initializes the pool and then rebuilds the view.
 * UpdateUI clears the previous renderers and parses each reward key as an item id. It creates a
 * sub-renderer for every id the item config knows and finally repositions the table.
 */
using System.Collections.Generic;
using UnityEngine;

public class DungeonRewardItemRenderer : MonoBehaviour {

	public UILabel rewardItemTitle;
    public GameObject itemPrefab;
    public GameObject itemRoot;
	public UITable table;

	private DungeonRankingRewardInfo _rewardInfo;
    private Dictionary<int, DungeonRewardSubItemRenderer> _itemDict = new Dictionary<int, DungeonRewardSubItemRenderer>();
    private GameObjectPool _itemPool = new GameObjectPool();
    
    public void SetData(DungeonRankingRewardInfo rewardInfo)
	{
		_rewardInfo = rewardInfo;

        // The pool is initialized on every SetData, before UpdateUI draws from it.
        _itemPool.Initialize(itemPrefab, itemRoot);

		UpdateUI();
    }

	public void ClearData()
    {
        // Each renderer's object is hidden and returned to the pool before the dictionary and pool
        // are cleared.
        foreach (KeyValuePair<int, DungeonRewardSubItemRenderer> elem in _itemDict)
        {
            GameObject obj = elem.Value.gameObject;
            obj.SetActive(false);
            _itemPool.Release(obj);
        }

        _itemDict.Clear();

        _itemPool.Clear();
    }

    private void Reposition()
    {
        this.table.repositionNow = true;
        this.table.Reposition();
    }

    DungeonRewardSubItemRenderer CreateItemRenderer(ItemStaticInfo itemInfo, int itemCount, int itemIndex)
    {
        GameObject itemObj = _itemPool.AddChild(this.table.gameObject);
        itemObj.SetActive(true);
        DungeonRewardSubItemRenderer itemRenderer = itemObj.GetComponent<DungeonRewardSubItemRenderer>();
        itemRenderer.SetData(itemInfo, itemCount, itemIndex);
        return itemRenderer;
    }

    void UpdateUI()
    {
        ClearData();

		// The rank fills the localized placeholder, e.g. rank 2 becomes that text with 2.
		this.rewardItemTitle.text = string.Format(Utils.XLAT("event_rank_num"), _rewardInfo.ranking);

        if (_rewardInfo != null && _rewardInfo.Rewards != null)
        {
            int itemIndex = 0;
            foreach (KeyValuePair<string, int> customReward in _rewardInfo.Rewards.rewards)
            {
                long itemId = 0;
                // A key that doesn't parse leaves the id at 0; any id with no config entry is
                // skipped.
                long.TryParse(customReward.Key, out itemId);
                ItemStaticInfo item = ConfigManager.inst.DB_Items.GetItem(itemId);
                if (item != null)
                {
                    // The index passed is taken before the increment, so renderers get 0, 1, 2…
                    // while dictionary keys are 1, 2, 3…; skipped items don't advance it.
                    DungeonRewardSubItemRenderer itemRenderer = CreateItemRenderer(item, customReward.Value, itemIndex++);
                    this._itemDict.Add(itemIndex, itemRenderer);
                }
            }
        }

        // The table is repositioned after all children exist, so their layout follows the new
        // count.
        this.Reposition();
    }
}
