/*
 * One chosen item in the exchange list. Cancelling it deletes the item from the shared picks and
 * raises the change event, so every view redraws.
 */
using UnityEngine;
using UI;

public class ValhallaStoreSmelterSlot : MonoBehaviour
{
    [SerializeField] private ItemIconRenderer _itemIcon;
    [SerializeField] private UILabel _labelItemCount;
    private long _itemId;

    public void SetData(long itemId, long itemCount)
    {
        _itemId = itemId;
        _itemIcon.SetData(itemId);
        _labelItemCount.text = itemCount.ToString();
    }

    public void OnCancelClick()
    {
        ValhallaPayload.Instance.SmelterItemDict.Remove(_itemId);
        ValhallaPayload.Instance.PushSmelterDataChange(ConfigManager.inst.DB_AllianceHeroHallSmelter.GetByItemId(_itemId));
    }
}
