/*
 * Keeps a gold label in step with the host player's currency and locks scrolling while the panel
 * is active. Start fills the label at once by feeding a built change event to the same handler
 * that later events use, then subscribes, and OnDestroy removes that subscription. OnEnable and
 * OnDisable pair a lock and an unlock call on the shared data manager.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class ItemSelect : MonoBehaviour
{
    public GameObject itemClone;
    public UITable itemTable;
    public UIScrollView drawPanel;
    public UILabel goldVal;
    private ShopItemUI lastFocus = null;
    /// <summary>
    /// Maps ids to spawned entries; Clear destroys each entry's game object before emptying the
    /// map.
    /// </summary>
    private Dictionary<int, ShopItemUI> id2item = new Dictionary<int, ShopItemUI>();

    public void SetSelectTypes(params ItemBag.ItemType[] types)
    {
    }

    void OnPlayerStatChanged(Events.PlayerStatChangedArgs ev)
    {
        if (ev.Stat == Events.PlayerStat.Currency)
        {
            // N0 with the invariant culture groups thousands with commas and shows no decimals, so
            // 1234567 appears as 1,234,567.
            goldVal.text = ev.NewValue.ToString("N0", CultureInfo.InvariantCulture);
        }
    }

    void Start()
    {
        // The old value is 0 and the new value is the current currency, so the label is right
        // before any event arrives.
        OnPlayerStatChanged(new Events.PlayerStatChangedArgs(Events.PlayerStat.Currency, 0, GameEngine.Instance.PlayerData.hostPlayer.Currency));
        GameEngine.Instance.events.onPlayerStatChanged += OnPlayerStatChanged;
    }

    void OnDestroy()
    {
        GameEngine.Instance.events.onPlayerStatChanged -= OnPlayerStatChanged;
    }

    void RefreshItem()
    {
    }

    void Clear()
    {
        foreach(var si in id2item.Values)
        {
            GameObject.Destroy(si.gameObject);
        }
        id2item.Clear();
    }

    public void CloseUI()
    {
        gameObject.SetActive(false);
    }

    public void OnEnable()
    {
        GameDataManager.inst.LockScrolling();
    }

    public void OnDisable()
    {
        GameDataManager.inst.UnlockScrolling();
    }

    public void OnItemClick(ShopItemUI si)
    {
       
     
    }
}
