/*
 * Popup about joining an alliance. Opening it loads a banner texture into bg. On show, the join
 * button is visible only when the passed Parameter has showButton set, and a null parameter hides
 * it. The join handler opens AllianceJoinDlg and then closes this popup by its ID.
 */
using UI;
using UnityEngine;

public class AlliancejoinEarlyPopup : Popup
{
    public class Parameter : Popup.PopupParameter
    {
        public bool showButton;
    }
    public UIButton BT_join;
    public UITexture bg;
    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
        // The banner is loaded at open rather than show, so showing the popup again does not
        // reload it.
        BuilderFactory.Instance.HandyBuild(bg, "Texture/Alliance/first_join_alliance_banner_2", null, true, false, string.Empty);
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
    }
    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        if (orgParam != null)
        {
            var parameter = orgParam as Parameter;          
            BT_join.gameObject.SetActive(parameter.showButton);
        }
        else
        {
            BT_join.gameObject.SetActive(false);
        }
    }
    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
    }
    public void OnCloseClicked()
    {
        UIManager.inst.ClosePopup(ID);
    }
    public void OnJoinClicked()
    {        
        // The join dialog is opened before this popup is closed.
        UIManager.inst.OpenDlg("Alliance/AllianceJoinDlg", null, true, true, true);
        UIManager.inst.ClosePopup(ID);
    }
}
