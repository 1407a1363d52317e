using UnityEngine;

/// <summary>
/// An item a Merlin trials offer or chest gives: its picture, "X amount" and, when received is
/// set, the mark that it was already received. A press shows the item's tip.
/// </summary>
public class MerlinTrialsRewardSlot : MonoBehaviour
{
    [SerializeField] private ItemIconRenderer _itemIcon;
    [SerializeField] private GameObject _receivedMark;

    public void SetData(long itemId, int count, bool received)
    {
        _itemIcon.SetData(itemId, "X " + Utils.FormatThousands(count.ToString()), true);
        if (_receivedMark != null)
            NGUITools.SetActive(_receivedMark, received);
    }
}
