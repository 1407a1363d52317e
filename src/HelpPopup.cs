/*
 * Shows a help entry from the help config, with an optional localized description that has
 * parameters. Any http, https or ftp address in the description is turned into an underlined NGUI
 * link, and clicking the label opens the link under the pointer in the browser.
 */
using System.Text.RegularExpressions;
using I2.Loc;
using UI;
using UnityEngine;

public class HelpPopup : Popup
{
    public new class Parameter : PopupParameter
    {
        /// <summary>
        /// Help ids that callers can pass as Parameter.id. Several names share the same key, so
        /// they all open the same entry.
        /// </summary>
        public struct Description
        {
            public const string DragonSkill = "help_dragon_skill";
            public const string DragonAssignSkills = "help_dragon_skill";
            public const string WishingWell = "help_dragon_skill";
            public const string DailyRewards = "help_dragon_skill";
            public const string Hospital = "help_dragon_skill";
            public const string VIP = "help_dragon_skill";
            public const string AllianceStore = "help_dragon_skill";
            public const string AllianceStoreItemList = "help_dragon_skill";
            public const string LimitIntegralEvents1 = "help_dragon_skill";
            public const string LimitIntegralEvents2 = "help_dragon_skill";
            public const string LimitIntegralEvents3 = "help_dragon_skill";
            public const string BuildingInfoBouns = "help_dragon_skill";
            public const string AllianceOverview = "help_dragon_skill";
            public const string AllianceTech = "help_dragon_skill";
            public const string AlianceHelp = "help_dragon_skill";
            public const string AlianceReinforce = "help_dragon_skill";
            public const string AllianceWarRally = "help_dragon_skill";
            public const string AllianceTrading = "help_dragon_skill";
            public const string EquipmentSetEnhancement = "help_equipment_set_enhancement";
            public const string ServiceAnnouncement = "help_service_announcement";
            public const string SecretAnnouncement = "help_secret_announcement";
        }

        /// <summary>
        /// The entry is looked up by id when id is not empty; internalId is used only when id is
        /// empty.
        /// </summary>
        public string id = string.Empty;
        public long internalId = 0;
        /// <summary>
        /// When set, its values fill the placeholders of the localized description. When null, the
        /// description is translated as is.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, string> descParam = null;
    }

    [System.Serializable]
    protected class Panel
    {
        public UILabel title;
        public UILabel description;
        public UIScrollView scrollView;
    }

    [SerializeField]
    private Panel panel;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        var parameter = orgParam as Parameter;
        if (parameter != null)
        {
            // The two announcement entries show their description without the label's text effect.
            if ((parameter.id == "help_service_announcement") || (parameter.id == "help_secret_announcement"))
            {
                panel.description.effectStyle = UILabel.Effect.None;
            }
            if (!string.IsNullOrEmpty(parameter.id))
            {
                var info = ConfigManager.inst.DB_Help.GetData(parameter.id);
                // When no entry is found, the title and description keep their previous text.
                if (info != null)
                {
                    panel.title.text = Utils.XLAT(info.title);
                    if (parameter.descParam == null)
                    {
                        panel.description.text = Utils.XLAT(info.description);
                    }
                    else
                    {
                        panel.description.text = ScriptLocalization.GetWithPara(info.description, parameter.descParam, true);
                    }
                }
            }
            else
            {
                var info = ConfigManager.inst.DB_Help.GetData(parameter.internalId);
                if (info != null)
                {
                    panel.title.text = Utils.XLAT(info.title);
                    if (parameter.descParam == null)
                    {
                        panel.description.text = Utils.XLAT(info.description);
                    }
                    else
                    {
                        panel.description.text = ScriptLocalization.GetWithPara(info.description, parameter.descParam, true);
                    }
                }
            }
        }
        // Matches a URL with an http, ftp or https scheme, a dotted host, and an optional path
        // that does not end in a trailing punctuation mark.
        var p = @"(http|ftp|https)://([\w_-]+(?:(?:\.[\w_-]+)+))([\w.,@?^=%&:/~+#-]*[\w@?^=%&/~+#-])?";
        var s = panel.description.text;
        var my_regex = new Regex(p, RegexOptions.IgnoreCase);
        var m = my_regex.Match(s);
        if (m.Success)
        {
            var gc = m.Groups;
            if (gc.Count > 0)
            {
                // Each match is wrapped in [url=...][u]...[/u][/url] markup, so the label
                // underlines it and GetUrlAtPosition can find it later.
                s = my_regex.Replace(s, "[url=$0][u]$0[/u][/url]");
                panel.description.text = s;
            }
        }
        // The scroll view goes back to the top, since the new description may have a different
        // length.
        panel.scrollView.ResetPosition();
    }

    public void OnOpenURL()
    {
        // Reads the link under the point where the last UI raycast hit the label. A click outside
        // any link returns nothing and opens no page.
        var urlStr = panel.description.GetUrlAtPosition(UICamera.lastHit.point);
        if (!string.IsNullOrEmpty(urlStr))
        {
            Application.OpenURL(urlStr);
        }
    }

    public void OnCloseClick()
    {
        UIManager.inst.ClosePopup(ID);
    }
}
