/*
 * Lists the game's languages as a column of toggle rows and lets the player switch language, with
 * a confirm button that hands the chosen locale to ModController.OnLanguageSelect. OnShow builds
 * one row per entry of Language.Instance.Localization and checks the row for the current language,
 * or "en" when the current one is not listed. Checking a different row opens a yes/no box; yes
 * sends a "Player:setLanguage" request and, only on success, stores the locale and marks a deep
 * game restart, while no re-checks the previously committed row. Translator rows pick a locale
 * stored in PlayerPrefs instead, and every row is destroyed when the popup closes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UI;

public class LanguageSelectPopup : Popup
{
    public UIButton closeBtn;
    public UIButton confirm;
    public GameObject languageTemplate;
    public UIGrid languageGrid;
    public GameObject translatorTemplate;
    public UIGrid translatorGrid;
    public UITable languageTable;
    public UIScrollView languageScrollView;

    bool isDestroy;

    /// <summary>
    /// Row toggles in the same order as the source list, so an index into either list names the
    /// same locale.
    /// </summary>
    List<UIToggle> languageToggles = new List<UIToggle>();
    List<UIToggle> translatorToggles = new List<UIToggle>();

    int _selectedIndex = -1;
    /// <summary>
    /// Index of the committed language row; changed only in OnShow and after a successful server
    /// request, and used by noCallback to undo a selection.
    /// </summary>
    int _languageIndex = -1;
    int _translatorIndex = -1;
    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        // Handlers are added here and removed in OnClose, so each showing registers them exactly
        // once.
        EventDelegate.Add(closeBtn.onClick, onCloseBtn);
        EventDelegate.Add(confirm.onClick, onConfirmBtn);

        UpdateLanguages();
        _languageIndex = GetLanguageIndexByLocale(QuadaNo.Localization.Instance.CurrentLanguage);
        // Example: if the current language matches no row, the first lookup gives -1 and the row
        // whose locale is "en" is used instead.
        _languageIndex = _languageIndex < 0 ? GetLanguageIndexByLocale("en") : _languageIndex;
        // _languageIndex is set before this check, so if OnToggleChanged runs for it, the selected
        // index equals _languageIndex and no prompt opens.
        languageToggles[_languageIndex].Set(true);
        languageTable.Reposition();
        // The table is laid out first so that the scroll view resets against the final row
        // positions.
        languageScrollView.ResetPosition();
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        EventDelegate.Remove(closeBtn.onClick, onCloseBtn);
        EventDelegate.Remove(confirm.onClick, onConfirmBtn);
        base.OnClose(orgParam);
        // Rows live only while the popup is shown; the next OnShow rebuilds them.
        ClearLanguages();
        ClearTranslators();
    }

    void onCloseBtn()
    {
        UIManager.inst.CloseTopPopup();
    }

    void onConfirmBtn()
    {
        // The locale comes from the renderer on whichever row is checked at the moment of
        // confirming.
        int idx = GetSelectedLanguageIndex();
        AllianceLanguageRenderer r = languageToggles[idx].GetComponent<AllianceLanguageRenderer>();
        // The popup closes whether or not anything is subscribed to the callback.
        if(ModController.OnLanguageSelect != null)
        {
            ModController.OnLanguageSelect(r.m_Locale);
        }        
        UIManager.inst.CloseTopPopup();
    }

    void UpdateLanguages()
    {
        // Clearing first keeps repeated calls from stacking duplicate rows.
        ClearLanguages();

        List<string> list = Language.Instance.Localization;

        for (int i = 0; i < list.Count; i++)
        {
            GameObject go = GameObject.Instantiate(languageTemplate);
            go.SetActive(true);
            go.transform.parent = languageGrid.transform;
            // Assigning transform.parent keeps the world scale, so the local scale is reset to
            // match the template's layout inside the grid.
            go.transform.localScale = Vector3.one;
            AllianceLanguageRenderer r = go.GetComponent<AllianceLanguageRenderer>();
            r.Set(list[i]);

            UIToggle toggle = go.GetComponent<UIToggle>();

            languageToggles.Add(toggle);
        }
        languageGrid.Reposition();
    }
    void ClearLanguages()
    {
        foreach (var t in languageToggles)
        {
            // Destroy only takes effect later in the frame, so the row is hidden and detached now
            // to keep it out of any reposition that happens before then.
            t.gameObject.SetActive(false);
            t.transform.parent = null;
            GameObject.Destroy(t.gameObject);
        }
        languageToggles.Clear();
    }
    void OnDestroy()
    {
        isDestroy = true;
    }
    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
    }
    void UpdateTranslators()
    {
        ClearTranslators();

        List<string> list = Language.Instance.Translator;

        for (int i = 0; i < list.Count; ++i)
        {
            GameObject go = GameObject.Instantiate(translatorTemplate);
            go.SetActive(true);
            go.transform.parent = translatorGrid.transform;
            go.transform.localScale = Vector3.one;
            AllianceLanguageRenderer r = go.GetComponent<AllianceLanguageRenderer>();
            r.Set(list[i]);

            UIToggle toggle = go.GetComponent<UIToggle>();

            translatorToggles.Add(toggle);
        }
        translatorGrid.Reposition();
    }
    void ClearTranslators()
    {
        foreach (var t in translatorToggles)
        {
            t.gameObject.SetActive(false);
            t.transform.parent = null;
            GameObject.Destroy(t.gameObject);
        }
        translatorToggles.Clear();
    }

    /// <summary>
    /// Linear search returning the first row whose renderer holds the locale, or -1 when none does.
    /// </summary>
    int GetLanguageIndexByLocale(string locale)
    {
        for (int i = 0; i < languageToggles.Count; ++i)
        {
            AllianceLanguageRenderer r = languageToggles[i].GetComponent<AllianceLanguageRenderer>();
            if (r.m_Locale == locale)
                return i;
        }
        return -1;
    }
    int GetTranslatorIndexByLocale(string locale)
    {
        for (int i = 0; i < translatorToggles.Count; ++i)
        {
            AllianceLanguageRenderer r = translatorToggles[i].GetComponent<AllianceLanguageRenderer>();
            if (r.m_Locale == locale)
                return i;
        }
        return -1;
    }
    /// <summary>
    /// Returns the first checked row, or -1 when no row is checked.
    /// </summary>
    int GetSelectedLanguageIndex()
    {
        for (int i = 0; i < languageToggles.Count; ++i)
        {
            if (languageToggles[i].value)
            {
                return i;
            }
        }
        return -1;
    }
    int GetSelectedTranslatorIndex()
    {
        for (int i = 0; i < translatorToggles.Count; ++i)
        {
            if (translatorToggles[i].value)
            {
                return i;
            }
        }
        return -1;
    }


    /// <summary>
    /// Example: with row 2 committed and row 5 checked, the box opens; yes sends row 5's locale
    /// and, on success, makes 5 the committed index; no checks row 2 again.
    /// </summary>
    public void OnToggleChanged()
    {
        int index = GetSelectedLanguageIndex();
        // No prompt opens when the committed row is the one checked, so the re-check done by
        // noCallback does not open a second box.
        if (_languageIndex != index && index != -1)
        {
            MessageBoxWith2Buttons.Parameter param = new MessageBoxWith2Buttons.Parameter();
            param.title = I2.Loc.ScriptLocalization.Get("alliance_confirm_title");
            param.content = I2.Loc.ScriptLocalization.Get("settings_changed_restart_game_prompt");
            param.yes = I2.Loc.ScriptLocalization.Get("id_uppercase_yes");
            param.no = I2.Loc.ScriptLocalization.Get("id_uppercase_no");
            param.yesCallback += delegate ()
            {
                // index is captured by the closures, so the reply handler uses the row chosen when
                // the box opened.
                AllianceLanguageRenderer r = languageToggles[index].GetComponent<AllianceLanguageRenderer>();

                Hashtable hash = new Hashtable();
                hash["lang"] = r.m_Locale;
                MessageHub.inst.GetPortByAction("Player:setLanguage").SendRequest(hash, delegate (bool ret, object data) 
                {
                    // On a failed request nothing is reverted: the new row stays checked while
                    // _languageIndex keeps the old value.
                    if (ret)
                    {
                        _languageIndex = index;
                        QuadaNo.Localization.Instance.CurrentLanguage = r.m_Locale;
                        GameEngine.Instance.MarkRestartGame(GameEngine.LoadMode.Deep);
                    }
                });
            };
            param.noCallback += delegate ()
            {
                languageToggles[_languageIndex].Set(true);
            };
            UIManager.inst.OpenPopup("MessageBoxWith2Buttons", param);
        }
    }

    /// <summary>
    /// Unlike languages, a translator choice needs no confirmation or server call and is saved
    /// immediately under "Translator Locale".
    /// </summary>
    public void OnTranslatorChanged()
    {
        int idx = GetSelectedTranslatorIndex();
        if (_translatorIndex != idx && idx != -1)
        {
            _translatorIndex = idx;
            AllianceLanguageRenderer r = translatorToggles[idx].GetComponent<AllianceLanguageRenderer>();
            PlayerPrefs.SetString("Translator Locale", r.m_Locale);
        }
    }

    public void OnViewNews()
    {
        Utils.PopUpCommingSoon();
    }

    public void OnViewCommunity()
    {
        UIManager.inst.OpenDlg("Community/CommunityDialog", null);
    }
    public void OnGiftExchange()
    {
        UIManager.inst.OpenPopup("GiftExchange/GiftExchangePopup", null);
    }

    public void OnTermsOfService()
    {
        TermsOfServiceDialog.Parameter param = new TermsOfServiceDialog.Parameter();
        // Title and description are given as key strings, not as text from ScriptLocalization.Get.
        param.title = "settings_uppercase_terms_of_service";
        param.description = "settings_terms_of_service_description";
        UIManager.inst.OpenDlg("Community/TermsOfServiceDialog", param);
    }
    public void OnPrivacy()
    {
        TermsOfServiceDialog.Parameter param = new TermsOfServiceDialog.Parameter();
        param.title = "settings_uppercase_privacy_policy";
        param.description = "settings_privacy_policy_description";
        UIManager.inst.OpenDlg("Community/TermsOfServiceDialog", param);
    }
}
