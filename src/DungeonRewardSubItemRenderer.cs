/*
 * Shows one reward item's icon, name and thousands-formatted count, and alternates between two
 * frame sprites by the item's position in the list.
 */
using UnityEngine;

public class DungeonRewardSubItemRenderer : MonoBehaviour {
    
    public UITexture itemTexture;
    public UILabel itemName;
    public UILabel itemCount;
    public UISprite itemFrame1;
    public UISprite itemFrame2;
    
	private ItemStaticInfo _itemInfo;
    private int _itemCount;
	private int _itemIndex;

    public void SetData(ItemStaticInfo itemInfo, int itemCount, int itemIndex)
    {
		_itemInfo = itemInfo;
        _itemCount = itemCount;
		_itemIndex = itemIndex;

        UpdateUI();
    }

    void UpdateUI()
    {
        // With no item info the texture and labels keep their old content, but the frames are
        // still set.
        if (_itemInfo != null)
        {
            BuilderFactory.Instance.HandyBuild(itemTexture, _itemInfo.ImagePath, null);
            itemName.text = _itemInfo.LocName;
            itemCount.text = Utils.FormatThousands(_itemCount.ToString());
        }

        // Even indices show frame 1 and odd ones frame 2, e.g. index 3 shows frame 2.
        NGUITools.SetActive(itemFrame1.gameObject, _itemIndex % 2 == 0);
        NGUITools.SetActive(itemFrame2.gameObject, _itemIndex % 2 == 1);
    }
}
