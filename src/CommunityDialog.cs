/*
 * Fills a scrollable grid with community entries when the dialog opens, one clone of template t
 * per entry. Datas builds the entry list lazily on first use and keeps it for the dialog's
 * lifetime. UpdateUI reads that list, sets each clone's icon from translated description and
 * button keys, and wires the clone's button to open that entry's link. After the clones are added,
 * the grid is repositioned and the scroll view is reset.
 */
using System.Collections.Generic;
using UI;
using UnityEngine;

public class CommunityDialog : Dialog
{
    public const string  Dialog_Type = "Community/CommunityDialog";

    public GameObject t;
    public UIGrid grid;
    public UIScrollView scrollView;
    
    private List<Community> datas;

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
        UpdateUI();
    }

    private void UpdateUI()
    {
        foreach (Community d in Datas)
        {
            // Each click lambda captures this per-entry copy, so every button opens its own
            // entry's link.
            Community temp = d;
            GameObject clone = NGUITools.AddChild(grid.gameObject, t);
            clone.SetActive(true);
            CommunityTemplate target = clone.GetComponent<CommunityTemplate>();
            target.icon.FeedData(new IconData()
            {
                contents = new string[] { Utils.XLAT(temp.desctiptionKey), Utils.XLAT(temp.buttonKey) },
                image = temp.iconPath
            });
            target.button.onClick.Add(new EventDelegate(() =>
            {
                Application.OpenURL(temp.linkURL);
            }));
        }

        grid.Reposition();
        grid.onReposition = delegate () {
            scrollView.ResetPosition();
        };
    }

    List<Community> Datas
    {
        get 
        {
            if(null == datas)
            {
                datas = new List<Community>();
                // hasVk keeps the vk entry to exactly one copy: it comes first when the language
                // is "ru" or "ru_RU", and last otherwise.
                bool hasVk = false;
                if (PlayerData.inst.userData.language == "ru" || PlayerData.inst.userData.language == "ru_RU")
                {
                    hasVk = true;
                    datas.Add(new Community() { iconPath = "Texture/Community/icon_vk", desctiptionKey = "settings_community_vk_desc", buttonKey = "settings_community_vk_button", linkURL = "https://www.vk.com/examplegame" });
                }
                datas.Add(new Community() { iconPath = "Texture/Community/icon_facebook", desctiptionKey = "settings_community_facebook_desc", buttonKey = "settings_community_facebook_button", linkURL = "https://www.facebook.com/examplegame" });
                if(!hasVk)
                {
                    datas.Add(new Community() { iconPath = "Texture/Community/icon_vk", desctiptionKey = "settings_community_vk_desc", buttonKey = "settings_community_vk_button", linkURL = "https://www.vk.com/examplegame" });
                }
            }

            return datas;
        }
    }
}

public class CommunityTemplate : MonoBehaviour
{
    public Icon icon;
    public UIButton button;
}
