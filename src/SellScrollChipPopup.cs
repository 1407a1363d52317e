/*
 * Sell popup for scroll chips that shows the wood earned for the chosen count, then sells that
 * many chips. UpdateScrollChipInfo must be called after OnShow, because it reads itemInfo and
 * progress.
 */
using UnityEngine;

public class SellScrollChipPopup : SellItemBasePopup
{
    public UITexture background;
    public UILabel woodLabel;

    ConfigEquipmentScrollChipInfo info;

    public override void OnProgressValueChanged(long count)
    {
        base.OnProgressValueChanged(count);
        // Wood is sellWood times the count: with sellWood 20 and 3 chosen, the label shows 60.
        woodLabel.text = (info.sellWood * count).ToString();
    }

    public void UpdateScrollChipInfo(ConfigEquipmentScrollChipInfo info)
    {
        this.info = info;

        Utils.SetItemNormalBackground(background, itemInfo.Quality);
        woodLabel.text = (info.sellWood * progress.CurrentCount).ToString();
    }

    public override void OnHide(UI.UIControler.UIParameter orgParam)
    {
        BuilderFactory.Instance.Release(background);
        base.OnHide(orgParam);
    }

    public void OnSellClick()
    {
        var resTypeInfo = new ResRewardsInfo.Data();
        resTypeInfo.rt = ResRewardsInfo.ResType.Wood;
        // The wood total is read back from the label text and queued on the rewards animator
        // before the sell request; it plays only when the reply reports success.
        DB.DatabaseTools.UpdateData(woodLabel.text, ref resTypeInfo.count);
        RewardsCollectionAnimator.Instance.Ress.Add(resTypeInfo);
        ConfigEquipmentScrollChipInfo info = ConfigManager.inst.GetEquipmentScrollChip(bagType).GetDataByItemID(itemInfo.internalId);

        ItemBag.Instance.SellItem(info.internalId, progress.CurrentCount, (ret, data) =>
        {
            if (ret)
            {
                RewardsCollectionAnimator.Instance.CollectResource(false);
                UI.UIManager.inst.ClosePopup(ID);
            }
        });
    }
}
