using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A page of the gift chest dialog: a list of chest rows made from a hidden template row, and a
/// tip shown while the list is empty.
/// </summary>
public abstract class ChestPage : MonoBehaviour
{
    public AllianceChestItem mItemTemplate;
    public UITable mTable;
    public GameObject mEmptyTip;

    protected List<AllianceChestItem> _items = new List<AllianceChestItem>();

    public abstract void NotifyUpdate();

    /// <summary>
    /// Replaces the rows with count new ones; fill sets up the row of each index.
    /// </summary>
    protected void ShowRows(int count, System.Action<AllianceChestItem, int> fill)
    {
        foreach (AllianceChestItem item in _items)
        {
            item.transform.parent = null;
            Destroy(item.gameObject);
        }
        _items.Clear();
        mItemTemplate.gameObject.SetActive(false);
        for (int i = 0; i < count; i++)
        {
            AllianceChestItem item = Utils.DuplicateGOB(mItemTemplate.gameObject, mTable.transform).GetComponent<AllianceChestItem>();
            item.gameObject.SetActive(true);
            fill(item, i);
            _items.Add(item);
        }
        mEmptyTip.SetActive(count == 0);
        mTable.Reposition();
    }
}
