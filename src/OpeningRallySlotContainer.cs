/*
 * Creates six rally slot items from itemPrefab under the table. Each item gets its index and a
 * callback that repositions the table when a slot expands. The scroll view is reset a short delay
 * after the first layout. Clear releases and destroys every item.
 */
using UnityEngine;
using System.Collections.Generic;

public class OpeningRallySlotContainer : MonoBehaviour {
    public OpeningRallySlotItem itemPrefab;
    public UITable tabel;
    public UIScrollView scroll;
    List<OpeningRallySlotItem> items = new List<OpeningRallySlotItem>();

    void Start()
    {
        for (int i = 0; i < 6; i++)
        {
            OpeningRallySlotItem item = GetItem();
            items.Add(item);
            item.OnOpenCallBackDelegate = this.OnOpenHandler;
            item.SetData(i);
        }
        tabel.Reposition();
        Utils.ExecuteInSecs(0.01f, () =>
        {
            scroll.ResetPosition();
        });
       
    }
    void OnOpenHandler()
    {
        tabel.repositionNow = true;
        tabel.Reposition();
    }
    OpeningRallySlotItem GetItem()
    {
        GameObject g = Utils.DuplicateGOB(itemPrefab.gameObject, tabel.transform);
        OpeningRallySlotItem item = g.GetComponent<OpeningRallySlotItem>();
        NGUITools.SetActive(g, true);
        return item;
    }

    public void Clear()
    {
        for (int i = 0; i < items.Count; i++)
        {
            items[i].Clear();
            NGUITools.SetActive(items[i].gameObject, false);
            // Moved out of the table before Destroy, which only takes effect at the end of the
            // frame.
            items[i].transform.parent = this.transform;
            GameObject.Destroy(items[i].gameObject);
        }
        items.Clear();
    }
}
