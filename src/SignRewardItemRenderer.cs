/*
 * Fills one row of the multi-reward sign-in list: SetData looks up the item by the drop's item id,
 * builds its icon, name and background, and labels the count from MinValue, e.g. "x 5". The press,
 * release and click handlers use the stored item id to start a delayed tip, cancel it, or show it
 * at once over the background.
 */
using UnityEngine;

public class SignRewardItemRenderer : MonoBehaviour {

    public UITexture m_ItemIcon;
    public UILabel m_ItemName;
    public UILabel m_ItemCount;
    public UITexture m_Background;

    ItemStaticInfo m_ItemStaticInfo;
    DropMainData m_DropMainData;
    long m_ItemId;

    public void SetData(DropMainData dropMainData)
    {
        m_DropMainData = dropMainData;
        m_ItemStaticInfo = ConfigManager.inst.DB_Items.GetItem(dropMainData.ItemId);
        m_ItemId = dropMainData.ItemId;
        BuilderFactory.Instance.HandyBuild(m_ItemIcon, m_ItemStaticInfo.ImagePath, null, true);
        Utils.SetItemName(m_ItemName, m_ItemStaticInfo.internalId);
        Utils.SetItemBackground(m_Background, m_ItemStaticInfo.internalId);
        m_ItemCount.text = "x " + dropMainData.MinValue.ToString();
    }

    public ItemStaticInfo GetItemStaticInfo()
    {
        return m_ItemStaticInfo;
    }

    public DropMainData GetDropMainData()
    {
        return m_DropMainData;
    }

    public void OnItemPress()
    {
        Utils.DelayShowTip(m_ItemId, m_Background.transform);
    }

    public void OnItemRelese()
    {
        Utils.StopShowItemTip();
    }

    public void OnItemClick()
    {
        Utils.ShowItemTip(m_ItemId, m_Background.transform);
    }
}
