/*
 * Shows one sign-in reward in detail: OnShow looks up the item from its Parameter's drop and fills
 * the icon, the count from MinValue, the localized description, the background and the name. The
 * stored item id drives the press, release and click handlers that start, cancel or immediately
 * show the item tip over the background.
 */
using UnityEngine;
using UI;
using DB;
using I2.Loc;
public class SignSingleRewardPopup : Popup
{

    public UITexture m_ItemIcon;
    public UILabel m_ItemName;
    public UILabel m_ItemDescription;
    public UILabel m_ItemCount;
    public UITexture m_Background;

    long m_ItemId;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        // The parameter must be this nested Parameter type; any other type makes the cast null.
        Parameter param = orgParam as Parameter;

        m_ItemId = param.dropMainData.ItemId;

        ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem(param.dropMainData.ItemId);
        BuilderFactory.Instance.HandyBuild(m_ItemIcon, itemInfo.ImagePath, null, true);
        m_ItemCount.text = "x " + param.dropMainData.MinValue.ToString();
        m_ItemDescription.text = itemInfo.LocDescription;

        Utils.SetItemBackground(m_Background, itemInfo.internalId);
        Utils.SetItemName(m_ItemName, itemInfo.internalId);
    }

    #region on click button
    public void OnItemPress()
    {

        Utils.DelayShowTip(m_ItemId, m_Background.transform);
    }

    public void OnItemRelease()
    {
        Utils.StopShowItemTip();
    }


    public void OnItemClick()
    {
        Utils.ShowItemTip(m_ItemId, m_Background.transform);
    }

    public void OnClosePressed()
    {
        UIManager.inst.ClosePopup(ID);
    }

    public class Parameter : PopupParameter
    {
        public DropMainData dropMainData;
    }
    #endregion
}
