/*
 * Popup listing the dungeon's temporary bag items that have a count above zero, with one renderer
 * row per item, keyed by item id. Opening builds the rows. Each renderer's use callback reaches
 * OnUseItem, which removes the row once its count drops to zero. Closing destroys every row, and
 * m_NoItems is shown whenever no rows remain.
 */
using DB;
using System.Collections.Generic;
using UI;
using UnityEngine;

public class DragonKnightTemporaryItemPopup : UI.Popup
{
    public GameObject m_ItemPrefab;
    public GameObject m_NoItems;
    public UIScrollView m_ScrollView;
    public UIGrid m_Grid;

    private Dictionary<long, DragonKnightTemporaryItemRenderer> m_Items = new Dictionary<long, DragonKnightTemporaryItemRenderer>();

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);

        UpdateUI();
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        ClearData();

        base.OnClose(orgParam);
    }

    private void UpdateUI()
    {
        // Old rows are destroyed before the rows are rebuilt from the bag.
        ClearData();

        var tempBag = DBManager.inst.DB_DragonKnightDungeon.GetDragonKnightDungeonData().TemporaryItems;
        foreach (KeyValuePair<long, DragonKnightDungeonData.BagInfo> item in tempBag)
        {
            DragonKnightDungeonData.BagInfo bagItem = item.Value;
            if (bagItem.count > 0)
            {
                GameObject itemGO = GameObject.Instantiate(m_ItemPrefab);
                itemGO.SetActive(true);
                itemGO.transform.parent = m_Grid.transform;
                itemGO.transform.localPosition = Vector3.zero;
                itemGO.transform.localRotation = Quaternion.identity;
                itemGO.transform.localScale = Vector3.one;

                DragonKnightTemporaryItemRenderer renderer = itemGO.GetComponent<DragonKnightTemporaryItemRenderer>();
                renderer.SetData(bagItem, OnUseItem);
                // Rows are keyed by bagItem.itemId, the same id the renderer later passes back to
                // OnUseItem.
                m_Items.Add(bagItem.itemId, renderer);
            }
        }
        Reposition();
    }

    private void OnUseItem(long itemId)
    {
        DragonKnightTemporaryItemRenderer renderer;
        m_Items.TryGetValue(itemId, out renderer);
        // A row with stock left stays; its renderer has already updated its own count label.
        if (renderer != null && renderer.BagItem.count <= 0)
        {
            renderer.gameObject.SetActive(false);
            // Detaching before Destroy keeps the row out of the grid's Reposition in the same
            // frame, since Unity only destroys the object at the end of the frame.
            renderer.transform.parent = null;
            GameObject.Destroy(renderer.gameObject);
            m_Items.Remove(itemId);
            Reposition();
        }
    }

    private void ClearData()
    {
        var enumerator = m_Items.GetEnumerator();
        while (enumerator.MoveNext())
        {
            enumerator.Current.Value.gameObject.SetActive(false);
            enumerator.Current.Value.transform.parent = null;
            GameObject.Destroy(enumerator.Current.Value.gameObject);
        }
        m_Items.Clear();
    }

    private void Reposition()
    {
        m_ScrollView.ResetPosition();
        m_Grid.Reposition();
        // The empty-state object follows the row count after every rebuild or removal.
        m_NoItems.SetActive(m_Items.Count == 0);
    }

    public void OnClosePressed()
    {
        UIManager.inst.ClosePopup(ID);
    }
}
