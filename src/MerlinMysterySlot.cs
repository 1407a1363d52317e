/*
 * Shows one mystery-shop offer with its icon, name and store-formatted price. Buying the offer
 * starts an in-app purchase, and pressing the slot reports the offer through OnItemPressCallback
 * and then lights this slot's selection marker while clearing the markers of its siblings.
 */
using System;
using UnityEngine;

public class MerlinMysterySlot : MonoBehaviour
{
    [SerializeField] private ItemIconRenderer _itemIcon;
    [SerializeField] private UILabel _labelItemName;
    [SerializeField] private UILabel _labelItemPrice;
    [SerializeField] private GameObject _selectedStatus;

    public Action<MerlinTrialsShopSpecificInfo> OnItemPressCallback;

    private MerlinTrialsShopSpecificInfo _shopInfo;

    public void SetData(MerlinTrialsShopSpecificInfo shopInfo)
    {
        _shopInfo = shopInfo;

        ResetSelectStatus();
        UpdateUI();
    }

    public void OnBuyPressed()
    {
        if (_shopInfo == null)
        {
            return;
        }

        // The purchase runs through IAPStorePackagePayload with the offer's ids. Its completion
        // delegate redraws this slot's icon, name and price.
        IAPStorePackagePayload.Instance.BuySpecialProduct(_shopInfo.internalId, _shopInfo.ProductId,
            _shopInfo.name, _shopInfo.IapGroupName,
            delegate
            {
                UpdateUI();
            });
    }

    public void OnItemPressed()
    {
        if (_shopInfo == null)
        {
            return;
        }

        // The owner is told about the press before the marker changes. A slot with no subscriber
        // still marks itself selected.
        if (OnItemPressCallback != null)
        {
            OnItemPressCallback(_shopInfo);
        }

        ShowSelectStatus(true);

    }

    public void ResetSelectStatus()
    {
        NGUITools.SetActive(_selectedStatus, false);
    }

    private void UpdateUI()
    {
        if (_shopInfo == null)
        {
            return;
        }

        _itemIcon.SetData(_shopInfo.ImagePath, string.Empty);
        _labelItemName.text = _shopInfo.Name;
        _labelItemPrice.text = PaymentManager.Instance.GetFormattedPrice(_shopInfo.ProductId, _shopInfo.payId);
    }

    public void ShowSelectStatus(bool show)
    {
        // Clears the marker on every active MerlinMysterySlot under the same parent, this one
        // included, and then lights only this slot's marker.
        MerlinMysterySlot[] list = transform.parent.GetComponentsInChildren<MerlinMysterySlot>();

        if (list != null)
        {
            for (int i = 0; i < list.Length; i++)
            {
                list[i].ResetSelectStatus();
            }
        }

        NGUITools.SetActive(_selectedStatus, true);
    }
}
