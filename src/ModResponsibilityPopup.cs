/*
 * Shows a localized responsibilities text with a close button. The handler is added on show and
 * removed on hide, and the label texts are set only on the first show of the instance.
 */
using UnityEngine;

public class ModResponsibilityPopup : UI.Popup
{
    public UIButton closeBtn;
    
    [Header("Localize")]
    public UILabel titleTxt;
    public UILabel responTxt;

    private bool inited = false;
    
    public override void OnShow(UI.UIControler.UIParameter orgParam)
    {
        // OnHide removes this handler, so each show and hide pair leaves it attached only while
        // the popup is visible.
        EventDelegate.Add(closeBtn.onClick,OnCloseBtn);
        if(!inited)
        {
            _OnceInit();
            inited = true;
        }
    }
    
    public override void OnHide(UI.UIControler.UIParameter orgParam)
    {
        EventDelegate.Remove(closeBtn.onClick,OnCloseBtn);
    }
    
    void OnCloseBtn()
    {
        UI.UIManager.inst.CloseTopPopup(null);
    }
    
    void OnBecomeMod()
    {
        UI.UIManager.inst.CloseTopPopup(null);
    }
    
    void OnModResponsibility()
    {
        UI.UIManager.inst.CloseTopPopup(null);
        // Closes the top popup before asking AccountManager to show its FAQs.
        AccountManager.Instance.ShowFASQs();
    }
    
    public void _OnceInit()
    {
        titleTxt.text = Utils.XLAT("settings_game_help_mod_responsibilies");
        responTxt.text = Utils.XLAT("settings_game_help_mod_responsibilies_description");
    }
}
