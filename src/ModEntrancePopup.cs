/*
 * Game help popup with buttons to contact official support, reach the mod help popup, or close.
 * Click handlers are attached on every show and detached on hide, while the three labels are
 * localized only on the first show.
 */
using UnityEngine;
using I2.Loc;
using UI;

public class ModEntrancePopup : Popup
{
    public UIButton help;
    public UIButton mod;
    public UIButton close;

    [Header("Localize")]
    public UILabel titleTxt;
    public UILabel helpTxt;
    public UILabel modTxt;
    private bool inited = false;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        EventDelegate.Add(close.onClick, OnClosePopup);
        EventDelegate.Add(help.onClick, OnClickHelp);
        EventDelegate.Add(mod.onClick, OnEnterMod);

        // The inited flag keeps label text from being set again on later shows.
        if (!inited)
        {
            _OnceInit();
            inited = true;
        }
    }
    public override void OnHide(UIControler.UIParameter orgParam)
    {
        EventDelegate.Remove(close.onClick, OnClosePopup);
        EventDelegate.Remove(help.onClick, OnClickHelp);
        EventDelegate.Remove(mod.onClick, OnEnterMod);
    }

    private void OnEnterMod()
    {
        // The mod help popup opens on top; this popup is not closed first.
        UIManager.inst.OpenPopup("Mod/ModHelpPopup", null);
    }

    private void OnClickHelp()
    {
        // This popup is closed before the FAQ view is shown.
        UIManager.inst.CloseTopPopup();
        AccountManager.Instance.ShowFASQs();
    }
    private void OnClosePopup()
    {
        UIManager.inst.CloseTopPopup();
    }

    private void _OnceInit()
    {
        titleTxt.text = Utils.XLAT("settings_uppercase_game_help") ;
        helpTxt.text = Utils.XLAT("settings_game_help_uppercase_contact_official") ;
        modTxt.text = Utils.XLAT("settings_game_help_uppercase_contact_mod") ;
    }
}
