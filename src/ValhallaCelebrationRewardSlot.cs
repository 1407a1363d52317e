using UnityEngine;

/// <summary>
/// One reward of a celebration step or hero: an item with its amount, or one of the alliance's
/// hall currencies ("sacrifice_prestige", "sacrifice_crystal") shown by picture. A press shows the
/// reward's tip.
/// </summary>
public class ValhallaCelebrationRewardSlot : MonoBehaviourInstance
{
    [SerializeField] private ItemIconRenderer _itemIcon;
    [SerializeField] private UITexture _textureFrame;

    private ItemTipCustomInfo.ItemTipData _customTip;

    public void SetData(long itemId, int count)
    {
        SetData(itemId, "X " + Utils.FormatThousands(count.ToString()));
    }

    public void SetData(long itemId, string text)
    {
        _customTip = null;
        _itemIcon.SetData(itemId, text, true);
    }

    public void SetData(string imagePath, string text, string framePath, string currency)
    {
        _itemIcon.SetData(imagePath, text);
        if (_textureFrame != null)
            BuilderFactory.Instance.HandyBuild(_textureFrame, framePath, null);
        _customTip = null;
        if (currency == "sacrifice_prestige")
            _customTip = new ItemTipCustomInfo.ItemTipData(string.Empty, Utils.XLAT("item_alliance_hero_honor_name"), Utils.XLAT("item_alliance_hero_honor_description"), imagePath, framePath);
        else if (currency == "sacrifice_crystal")
            _customTip = new ItemTipCustomInfo.ItemTipData(string.Empty, Utils.XLAT("item_alliance_hero_hall_crystals_name"), Utils.XLAT("item_alliance_hero_hall_crystals_description"), imagePath, framePath);
    }

    public void OnCurrencyPress()
    {
        if (_customTip != null)
            Utils.DelayShowCustomTip(_customTip, transform);
    }

    public void OnCurrencyRelease()
    {
        Utils.StopShowItemTip();
    }

    public void OnCurrencyClick()
    {
        if (_customTip != null)
            Utils.ShowCustomItemTip(_customTip, transform);
    }
}
