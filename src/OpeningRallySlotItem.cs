/*
 * Shows a slot number one above its index. Index 2 shows the empty slot; any other index shows the
 * joined slot filled for that index.
 */
using UnityEngine;

public class OpeningRallySlotItem : MonoBehaviour {
    public UILabel index;
    public OpeningRallyEmptySlotItem emtpyItem;
    public OpeningRallyJoinedSlotItem joinItem;
    public System.Action OnOpenCallBackDelegate;

    public void SetData(int index)
    {
        this.index.text = (index+1).ToString();
        if(index != 2)
        {
            NGUITools.SetActive(emtpyItem.gameObject, false);
            NGUITools.SetActive(joinItem.gameObject, true);
            joinItem.SetData(index);
            // Copies this item's callback at the moment it is called, so the callback must be
            // assigned before SetData, as the container does.
            joinItem.OnOpenCallBackDelegate = this.OnOpenCallBackDelegate;
        }
        else
        {
            NGUITools.SetActive(emtpyItem.gameObject, true);
            NGUITools.SetActive(joinItem.gameObject, false);
        }
    }
    public void Clear()
    {
        NGUITools.SetActive(emtpyItem.gameObject, false);
        NGUITools.SetActive(joinItem.gameObject, false);
        joinItem.Clear();
    }
}
