/*
 * Drives a help popup about moderators. OnShow wires the buttons and the ModController language
 * event, localizes the labels on the first show only, and displays the name of the chosen language
 * or of the current localization language. OnHide undoes every subscription made in OnShow. The
 * contact button either shows a message box to players who are moderators, or asks the server for
 * a moderator in the chosen language and mails the first valid match.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DB;


public class ModHelpPopup : UI.Popup
{
    public UIButton becomeMod;
    public UIButton modResponsibility;
    public UIButton communicateMod;
    public UIButton languageSel;
    public UIButton closeBtn;
    public UILabel curLanguageName;
    
    [Header("Localize")]
    public UILabel titleTxt;
    public UILabel becomeModTxt;
    public UILabel modResponTxt;
    public UILabel communicateModTxt;
    public UILabel modHelpTxt;
    
    /// <summary>
    /// Keeps the label localization in _OnceInit to the first OnShow of this instance.
    /// </summary>
    private bool inited = false;
    
    /// <summary>
    /// Empty means no language has been chosen yet. The value is set by OnLanguageChanged or by the
    /// first contact request, and it then persists across later shows of this instance.
    /// </summary>
    private string curLanguageCode = string.Empty;
    
    public override void OnShow(UI.UIControler.UIParameter orgParam)
    {
        EventDelegate.Add(becomeMod.onClick, OnBecomeMod);
        EventDelegate.Add(modResponsibility.onClick, OnModResponsibility);
        EventDelegate.Add(communicateMod.onClick, OnCommunicateMod);
        EventDelegate.Add(closeBtn.onClick,OnCloseBtn);
        EventDelegate.Add(languageSel.onClick,OnSelectLanguage);
        // Removing before adding keeps exactly one subscription even when OnShow runs twice
        // without an OnHide in between.
        ModController.OnLanguageSelect -= OnLanguageChanged;
        ModController.OnLanguageSelect += OnLanguageChanged;
        
        if(!inited)
        {
            _OnceInit();
            inited = true;
        }
        
        // A language picked earlier takes precedence over the app's current localization language
        // when filling the label.
        if (curLanguageCode != string.Empty)
        {
            var curLang = Language.Instance.GetLanguageName(curLanguageCode);
            curLanguageName.text = curLang;
        }
        else
        {
            var curLang = Language.Instance.GetLanguageName(QuadaNo.Localization.Instance.CurrentLanguage);
            curLanguageName.text = curLang;
        }
    }
    
    public override void OnHide(UI.UIControler.UIParameter orgParam)
    {
        ModController.OnLanguageSelect -= OnLanguageChanged;
        EventDelegate.Remove(becomeMod.onClick, OnBecomeMod);
        EventDelegate.Remove(modResponsibility.onClick, OnModResponsibility);
        EventDelegate.Remove(communicateMod.onClick, OnCommunicateMod);
        EventDelegate.Remove(closeBtn.onClick,OnCloseBtn);
        EventDelegate.Remove(languageSel.onClick,OnSelectLanguage);
    }

    /// <summary>
    /// Stores the picked code so that OnShow and the later contact request both use it, not the
    /// localization default.
    /// </summary>
    void OnLanguageChanged(string languageCode)
    {
        var curLang = Language.Instance.GetLanguageName(languageCode);
        curLanguageCode = languageCode;
        curLanguageName.text = curLang;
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
        // Opens the responsibilities popup on top, and this popup stays underneath it.
        UI.UIManager.inst.OpenPopup("Mod/ModResponPopup", null);
    }

    void OnSelectLanguage()
    {
        // The picker's choice comes back through ModController.OnLanguageSelect into
        // OnLanguageChanged.
        UI.UIManager.inst.OpenPopup("LanguageSelectPopup", null);
    }
    
    void OnCommunicateMod()
    {
        // Players who are moderators only get an informational message box, and no server request
        // is sent.
        if (PlayerData.inst.moderatorInfo.IsModerator)
        {
            var msg = new MessageBoxWith1Button.Parameter
            {
                Title = Utils.XLAT("settings_game_help_mod_contact"),
                Content = Utils.XLAT("toast_settings_mod_not_allowed"),
                Okay = Utils.XLAT("id_uppercase_okay"),
                OkayCallback = null
            };
            UI.UIManager.inst.OpenPopup("MessageBoxWith1Button", msg);
            return;
        }
        
        //check if a mod is online
        var selMsg = new Hashtable();
        // Falls back to the current localization language and stores it, so later shows display
        // that language.
        if (curLanguageCode == string.Empty)
        {
            curLanguageCode = QuadaNo.Localization.Instance.CurrentLanguage;
        }
        
        selMsg["lang"] = curLanguageCode;
        
        // The callback acts only when ret is true. On failure nothing is shown.
        MessageHub.inst.GetPortByAction("Player:searchModerator").SendRequest(selMsg, (bool ret, object data)  =>
        {
            if (ret)
            {
                long target_uid = 0;
                List<string> letters = new List<string>();
                var resultList = data as ArrayList;
                // Scans the results in order and stops at the first entry with a non-empty
                // mod_name and a non-zero uid. As a result, letters holds at most one name, and
                // target_uid is that entry's uid.
                for (int i = 0; i < resultList.Count; ++i)
                {
                    var dic = resultList[i] as Hashtable;
                    string target_mod_name = string.Empty;
                    DatabaseTools.UpdateData(dic, "mod_name", ref target_mod_name);
                    DatabaseTools.UpdateData(dic, "uid", ref target_uid);
                    if (target_mod_name != null && target_mod_name != string.Empty && target_uid != 0)
                    {
                        letters.Add(target_mod_name);
                        break;
                    }
                }
                // If no entry qualified, the popup stays open and nothing else happens.
                if (letters.Count > 0)
                {
                    // Mails the matched moderator, then closes every popup, this one included.
                    PlayerData.inst.mail.SendModMail(target_uid,letters);
                    UI.UIManager.inst.CloseAllPopup(null);
                }
            }
        },true);
    }
    
    public void _OnceInit()
    {
        titleTxt.text = Utils.XLAT("settings_game_help_uppercase_contact_mod");
        becomeModTxt.text = Utils.XLAT("settings_game_help_mod_apply");
        modResponTxt.text = Utils.XLAT("settings_game_help_mod_responsibilies");
        communicateModTxt.text = Utils.XLAT("settings_game_help_mod_contact");
        modHelpTxt.text = Utils.XLAT("settings_game_help_contact_mod_description");
    }
}
