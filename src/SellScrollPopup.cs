/*
 * Sell popup for equipment scrolls. UpdateScrollInfo, called after OnShow, builds the quality
 * frame and the scroll image, then shows the wood price for the chosen count. Selling credits that
 * wood through the rewards animator once the request succeeds.
 */
using UnityEngine;

public class SellScrollPopup : SellItemBasePopup
{
    public UITexture background;
    public UILabel woodLabel;
    ConfigEquipmentScrollInfo info;

    public override void OnProgressValueChanged(long count)
    {
        base.OnProgressValueChanged(count);
        // Same price as shown when the popup opens: sellWood times count.
        woodLabel.text = (info.sellWood * count).ToString();
    }

    public void UpdateScrollInfo(ConfigEquipmentScrollInfo info)
    {
        this.info = info;

        BuilderFactory.Instance.Build(background, info.QualityImagePath, null, true, false, true);
        BuilderFactory.Instance.Build(image, info.ImagePath(bagType), null, true, false, true);

        // This local itemInfo comes from the scroll's itemID and hides the inherited field for the
        // background quality.
        var itemInfo = ConfigManager.inst.DB_Items.GetItem(info.itemID);
       
        Utils.SetItemNormalBackground(background, itemInfo.Quality);
        woodLabel.text = (info.sellWood * progress.CurrentCount).ToString();

    }

    public override void OnHide(UI.UIControler.UIParameter orgParam)
    {
        BuilderFactory.Instance.Release(background);
        BuilderFactory.Instance.Release(image);
        base.OnHide(orgParam);
    }

    public void OnSellClick()
    {
        var resTypeInfo = new ResRewardsInfo.Data();
        resTypeInfo.rt = ResRewardsInfo.ResType.Wood;
        DB.DatabaseTools.UpdateData(woodLabel.text, ref resTypeInfo.count);
        RewardsCollectionAnimator.Instance.Ress.Add(resTypeInfo);
        // The scroll config is looked up again from the inherited item id, and
        // progress.CurrentCount scrolls are sold.
        ConfigEquipmentScrollInfo info = ConfigManager.inst.GetEquipmentScroll(bagType).GetDataByItemID(itemInfo.internalId);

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
