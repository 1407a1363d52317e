/*
 * Shows one emblem kind in the smelt picker, with its icon, enhance level, available count and a
 * flag when any are already marked for smelting. Each slot listens to the emblem manager's
 * smelt-change event, so it redraws whenever the smelter selection changes anywhere. ClearData
 * must run before the slot is pooled, or a hidden slot keeps redrawing. Clicking the slot opens
 * the pick popup for its emblem.
 */
using UnityEngine;
using UI;

public class DragonEmblemSmeltPickSlot: MonoBehaviour
{
    [SerializeField]
    private ItemIconRenderer _itemIcon;
    [SerializeField]
    private UILabel _labelItemCount;
    [SerializeField]
    private UILabel _labelEnhanceLevel;
    [SerializeField]
    private UISprite _spriteFlag;
    DragonEmblemInfo _emblemInfo;

    public void SetData(DragonEmblemInfo emblemInfo)
    {
        _emblemInfo = emblemInfo;
        // Removing the handler before adding it keeps a single subscription when SetData runs
        // again on a reused slot, so one change never triggers two redraws.
        DragonEmblemManager.Instance.OnSmeltDataChanged -= OnSmelterDataChanged;
        DragonEmblemManager.Instance.OnSmeltDataChanged += OnSmelterDataChanged;
        UpdateUI();
    }

    public void ClearData()
    {
        DragonEmblemManager.Instance.OnSmeltDataChanged -= OnSmelterDataChanged;
    }

    public void OnSlotClick()
    {
        if (_emblemInfo == null)
        {
            return;
        }
        UIManager.inst.OpenPopup("DragonEmblem/DragonEmblemSmeltPickPopup", new DragonEmblemSmeltPickPopup.Parameter() { emblemInfo = _emblemInfo });
    }
    private void UpdateUI()
    {
        if (_emblemInfo == null)
        {
            return;
        }
        long count = DragonEmblemManager.Instance.GetAvailableEmblemCount(_emblemInfo.itemID);
        // markCount stays 0 for emblems with no smelter entry, which hides the flag. The flag
        // shows only for a marked count of at least 1.
        long markCount = 0;
        if (DragonEmblemManager.Instance.SmelterItemDict.ContainsKey(_emblemInfo.itemID))
        {
            markCount = DragonEmblemManager.Instance.SmelterItemDict[_emblemInfo.itemID];
        }
        NGUITools.SetActive(_spriteFlag.gameObject, markCount > 0);
        _labelItemCount.text = count.ToString();
        _labelEnhanceLevel.text = "+" + _emblemInfo.level.ToString();
        _itemIcon.SetData(_emblemInfo.itemID, string.Empty, true);
    }

    private void OnSmelterDataChanged(DragonEmblemInfo smelterInfo)
    {
        UpdateUI();
    }
}
