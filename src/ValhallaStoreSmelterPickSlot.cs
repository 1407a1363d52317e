/*
 * Shows one owned item in the pick list with its full bag count, plus a flag when some of it is
 * already picked. Clicking it opens the count popup. It redraws on every pick change event.
 */
using UnityEngine;
using UI;

public class ValhallaStoreSmelterPickSlot : MonoBehaviour
{
    [SerializeField] private ItemIconRenderer _itemIcon;
    [SerializeField] private UILabel _labelItemCount;
    [SerializeField] private UISprite _spriteFlag;
    private AllianceHeroHallSmelterInfo _smelterInfo;

    public void SetData(AllianceHeroHallSmelterInfo smelterInfo)
    {
        _smelterInfo = smelterInfo;
        // Removing before adding means a pooled slot given data again keeps a single subscription.
        // ClearData drops it when the view releases the slot.
        ValhallaPayload.Instance.OnSmelterDataChanged -= OnSmelterDataChanged;
        ValhallaPayload.Instance.OnSmelterDataChanged += OnSmelterDataChanged;
        UpdateUI();
    }

    public void ClearData()
    {
        ValhallaPayload.Instance.OnSmelterDataChanged -= OnSmelterDataChanged;
    }

    public void OnSlotClick()
    {
        if (_smelterInfo == null)
        {
            return;
        }
        UIManager.inst.OpenPopup("Valhalla/ValhallaStoreSmelterPickPopup", new ValhallaStoreSmelterPickPopup.Parameter()
        {
            smelterInfo = _smelterInfo,
        });
    }

    private void UpdateUI()
    {
        if (_smelterInfo == null)
        {
            return;
        }

        // The label shows the whole bag count, not the amount left after picks.
        long currentItemCount = ItemBag.Instance.GetItemCount(_smelterInfo.disbandItemId);
        long toSmelterItemCount = 0;
        if (ValhallaPayload.Instance.SmelterItemDict.ContainsKey(_smelterInfo.disbandItemId))
        {
            toSmelterItemCount = ValhallaPayload.Instance.SmelterItemDict[_smelterInfo.disbandItemId];
        }
        // The flag shows only for a positive picked count in the shared dictionary.
        NGUITools.SetActive(_spriteFlag.gameObject, (toSmelterItemCount > 0));
        _labelItemCount.text = currentItemCount.ToString();
        _itemIcon.SetData(_smelterInfo.disbandItemId);
    }

    private void OnSmelterDataChanged(AllianceHeroHallSmelterInfo smelterInfo)
    {
        // Redraws on every change, whatever row the event names.
        UpdateUI();
    }
}
