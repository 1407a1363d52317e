using UnityEngine;

/// <summary>
/// One reward of a celebration step or hero: an item with its amount, or one of the alliance's
/// hall currencies ("sacrifice_prestige", "sacrifice_crystal") shown by picture.
/// </summary>
public class ValhallaCelebrationRewardSlot : MonoBehaviourInstance
{
    [SerializeField] private ItemIconRenderer _itemIcon;
    [SerializeField] private UITexture _textureFrame;

    public void SetData(long itemId, int count)
    {
        SetData(itemId, "X " + Utils.FormatThousands(count.ToString()));
    }

    public void SetData(long itemId, string text)
    {
        _itemIcon.SetData(itemId, text, true);
    }

    public void SetData(string imagePath, string text, string framePath, string currency)
    {
        _itemIcon.SetData(imagePath, text);
        if (_textureFrame != null)
            BuilderFactory.Instance.HandyBuild(_textureFrame, framePath, null);
    }
}
