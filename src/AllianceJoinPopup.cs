/*
 * Welcome popup about joining an alliance. Its two textures are built on open and released on
 * close, and the join button appears only when the Parameter asks for it.
 */
using UnityEngine;
using UI;

public class AllianceJoinPopup : Popup
{
    public UITexture m_Girl;
    public UITexture m_Banner;
    public UIButton BT_join;

    /// <summary>
    /// AllianceJoinDlg sets this after opening the popup the first time, so on that path it is
    /// shown at most once per session.
    /// </summary>
    public static bool Displayed = false;

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
        BuilderFactory.Instance.Build(m_Girl, "Texture/Alliance/alliance_welcome_character", null);
        BuilderFactory.Instance.Build(m_Banner, "Texture/Alliance/first_join_alliance_banner", null);
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
        BuilderFactory.Instance.Release(m_Girl);
        BuilderFactory.Instance.Release(m_Banner);
    }

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        // A null parameter hides the join button.
        if (orgParam != null)
        {
            var param = orgParam as Parameter;
            BT_join.gameObject.SetActive(param.showButton);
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
        UIManager.inst.ClosePopup(ID, null);
    }

    public void OnJoinClicked()
    {
        // Opens the join dialog before closing this popup.
        UIManager.inst.OpenDlg("Alliance/AllianceJoinDlg", null, true, true, true);
        UIManager.inst.ClosePopup(ID, null);
    }

    public class Parameter : Popup.PopupParameter
    {
        public bool showButton;
    }
}
