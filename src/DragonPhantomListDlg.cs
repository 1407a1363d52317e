/*
 * Lists every dragon_shadow item as a phantom row and routes the rows' buy and use actions. OnShow
 * prepares the row pool and subscribes to item data changes, and OnHide unsubscribes. UpdateUI
 * releases all rows and rebuilds them from config, so it can rerun at any time. Buying opens the
 * purchase popup and sets isBuying. While that flag is set, each later dragon_shadow change
 * rebuilds the list and shows a purchased toast.
 */
using System;
using System.Collections.Generic;
using DB;
using UI;
using UnityEngine;

public class DragonPhantomListDlg : Dialog
{
    [Serializable]
    private class Panel
    {
        public DragonPhantomItem ItemTemplate;
        public UIScrollView ScrollViewItemList;
        public UIGrid GridItemList;
    }

    [SerializeField]
    private Panel panel;

    private GameObjectPool poolItem = new GameObjectPool();
    private List<DragonPhantomItem> itemList = new List<DragonPhantomItem>();
    private bool isBuying = false;

    public override void OnShow(UIControler.UIParameter orgParam = null)
    {
        base.OnShow(orgParam);

        // The hidden template is the pool's prefab, and new rows are parented under the grid.
        poolItem.Initialize(this.panel.ItemTemplate.gameObject, this.panel.GridItemList.gameObject);

        DBManager.inst.DB_Item.onDataChanged += OnItemDataChanged;

        UpdateUI();
    }

    public override void OnHide(UIControler.UIParameter orgParam = null)
    {
        base.OnHide(orgParam);
        DBManager.inst.DB_Item.onDataChanged -= OnItemDataChanged;
    }

    public void UpdateUI()
    {
        List<ItemStaticInfo> list = ConfigManager.inst.DB_Items.GetItemListByType(ItemBag.ItemType.dragon_shadow);
        for (int i = 0; i < this.itemList.Count; i++)
        {
            this.poolItem.Release(this.itemList[i].gameObject);
        }
        this.itemList.Clear();
        for (int i = 0; i < list.Count; i++)
        {
            ItemStaticInfo itemInfo = list[i];
            DragonPhantomItem item = this.poolItem.AddChild(this.panel.GridItemList.gameObject).GetComponent<DragonPhantomItem>();
            // Pooled rows are reset to zero position and unit scale before the grid repositions
            // them.
            item.transform.localPosition = UnityEngine.Vector3.zero;
            item.transform.localScale = UnityEngine.Vector3.one;
            item.SetData(itemInfo);
            item.CallbackBuy = OnBuy;
            item.CallbackUse = OnUse;
            this.itemList.Add(item);
        }
        // The template lives inside the grid, so it is hidden to keep it from appearing as an
        // extra row.
        this.panel.ItemTemplate.gameObject.SetActive(false);
        this.panel.GridItemList.Reposition();
    }

    private void OnItemDataChanged(long internalID)
    {
        ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem(internalID);
        // isBuying stays set after this refresh, so it lasts until OnUse clears it.
        if (isBuying && itemInfo.Type == ItemBag.ItemType.dragon_shadow)
        {
            UpdateUI();
            UIManager.inst.toast.Show(Utils.XLAT("id_purchased"), null, 3f);
        }
    }

    private void OnBuy(ItemStaticInfo itemInfo)
    {
        this.isBuying = true;
        DragonPhantomUsePopup.Parameter popupParam = new DragonPhantomUsePopup.Parameter();
        popupParam.itemInfo = itemInfo;
        UIManager.inst.OpenPopup("Dragon/DragonPhantomUsePopup", popupParam);
    }

    private void OnUse(ItemStaticInfo itemInfo)
    {
        isBuying = false;
        // Uses one unit of the item, and the reply returns to the previous dialog whatever its
        // result.
        ItemBag.Instance.UseItem(itemInfo.internalId, 1L, null, (ret, data) =>
        {
            UIManager.inst.BackToPreDlg();
        });
    }
}
