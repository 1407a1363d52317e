using System.Collections;
using System.Collections.Generic;
using DB;
using UI;
using UnityEngine;

/// <summary>
/// Speeds up one march with march speed-up items: shows the time the march still needs, lists the
/// march speed-up items held (one row each kind) and uses a chosen item on the march's job, closing
/// once the march has arrived.
/// </summary>
public class MarchSpeedUpPopup : Popup
{
    public class Parameter : PopupParameter
    {
        public MarchData marchData;
    }

    [SerializeField]
    private UILabel _labelLeftTime;
    public ChoiceRows items;

    private Parameter _parameter;

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
        _parameter = orgParam as Parameter;
        UpdateLeftTime();
        UpdateItems();
    }

    private void UpdateItems()
    {
        List<ItemStaticInfo> held = ConfigManager.inst.DB_Items.GetItemListByType(ItemBag.ItemType.march_speedup).FindAll(item => ItemBag.Instance.GetItemCount(item.internalId) > 0);
        items.Fill(held, item => item.ID, item => item.LocName + " x" + ItemBag.Instance.GetItemCount(item.internalId), item => OnUseItemClicked(item.internalId));
    }

    private void Update()
    {
        if (_parameter != null && _parameter.marchData != null)
        {
            UpdateLeftTime();
        }
    }

    private void UpdateLeftTime()
    {
        long left = _parameter.marchData.endTime - NetServerTime.inst.ServerTimestamp;
        _labelLeftTime.text = left > 0 ? Utils.FormatTime(left, true) : string.Empty;
    }

    /// <summary>
    /// Uses one of the item on the march's job.
    /// </summary>
    public void OnUseItemClicked(long itemInternalId)
    {
        Hashtable extra = new Hashtable();
        extra["job_id"] = _parameter.marchData.jobId;
        extra["march_id"] = _parameter.marchData.marchId;
        ItemBag.Instance.UseItem(itemInternalId, 1, extra, delegate(bool ret, object data)
        {
            if (ret && JobManager.Instance.GetUnfinishedJob(_parameter.marchData.jobId) == null)
            {
                OnCloseClicked();
            }
            else if (ret)
            {
                UpdateItems();
            }
        });
    }

    public void OnCloseClicked()
    {
        UIManager.inst.ClosePopup(ID);
    }
}
