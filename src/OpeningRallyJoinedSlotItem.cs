/*
 * Fills a joined rally slot with fixed sample data picked by slot index: a portrait, a localized
 * member name, a troop count and icons for four tier-10 troop types. A click toggles the expanded
 * content. After a short delay it resizes the background to the measured widget bounds, rebuilds
 * the collider and repositions the table. It then calls OnOpenCallBackDelegate so the container
 * can lay out again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class OpeningRallyJoinedSlotItem : MonoBehaviour {
    /// <summary>
    /// iconname is a portrait index passed to GetPortraitIconPath, and name is a localization key.
    /// </summary>
    public class Para
    {
        public int iconname;
        public string name;
        public int troopcount;
    }
    const string TEXTURE_PATH_PRE = "Texture/Unit/portrait_unit_";
    bool fistTime = true;
    public UITexture playerIcon;
    public UILabel playerName;    
    public UILabel troopsCount;
    public UILabel tip;
    public GameObject OpenContent;
    public UISprite openBg;
    public UISprite normalBg;
    public UITable childContainer;
    private bool isOpen;
    public IconGroup skillGroup;
    public Action OnOpenCallBackDelegate;
    public void SetData(int index)
    {
        Para pr = new Para();
        // There is no case 2, because index 2 is the empty slot that OpeningRallySlotItem never
        // fills. Any unmatched index leaves pr with a zero count and a null name.
        switch (index)
        {
            case 0:
                pr.iconname = 8;
                pr.name = "intro_rally_member_1";
                pr.troopcount = 300000;                
                break;
            case 1:
                pr.iconname = 3;
                pr.name = "intro_rally_member_2";
                pr.troopcount = 300000;
                break;
            case 3:
                pr.iconname = 0;
                pr.name = "intro_rally_member_3";
                pr.troopcount = 300000;
                break;
            case 4:
                pr.iconname = 7;
                pr.name = "intro_rally_member_4";
                pr.troopcount = 300000;
                break;
            case 5:
                pr.iconname = 6;
                pr.name = "intro_rally_member_5";
                pr.troopcount = 300000;
                break;
            default:
                break;
        }
        UpdateUI(pr);
        childContainer.repositionNow = true;
        childContainer.Reposition();
    }
    void UpdateUI(Para pr)
    {
        troopsCount.text = pr.troopcount.ToString();
        playerName.text = I2.Loc.ScriptLocalization.Get(pr.name, true);
        string iconPath = DB.UserData.GetPortraitIconPath(pr.iconname);
        BuilderFactory.Instance.HandyBuild(playerIcon, iconPath, null, true, false, string.Empty);        
        skillGroup.CreateIcon(GetSkillIconData());
    }

    /// <summary>
    /// Builds one icon per troop type from the unit statistics config. Each icon gets the texture
    /// prefix plus the unit's Image, a name localized from ID plus "_name", a fixed "100,000" label
    /// and the tier as a Roman numeral.
    /// </summary>
    List<IconData> GetSkillIconData()
    {
        List<IconData> infos = new List<IconData>();
        List<Unit_StatisticsInfo> troops = new List<Unit_StatisticsInfo>();
        Unit_StatisticsInfo info = ConfigManager.inst.DB_Unit_Statistics.GetData("infantry_t10");
        troops.Add(info);
        info = ConfigManager.inst.DB_Unit_Statistics.GetData("cavalry_t10");
        troops.Add(info);
        info = ConfigManager.inst.DB_Unit_Statistics.GetData("ranged_t10");
        troops.Add(info);
        info = ConfigManager.inst.DB_Unit_Statistics.GetData("siege_t10");
        troops.Add(info);
        for (int i = 0; i < troops.Count; i++)
        {
            info = troops[i];
            string texture =string.Format("{0}{1}", TEXTURE_PATH_PRE, info.Image);
            string skillname = I2.Loc.ScriptLocalization.Get(string.Format("{0}{1}", info.ID, "_name"), true);
            string skilllevel = "100,000";
            IconData iData = new IconData(texture, new string[] { skillname, skilllevel, Utils.GetRomaNumeralsBelowTen(info.Troop_Tier) });

            infos.Add(iData);


        }
        return infos;
    }

    public void OnClickHandler()
    {        
        // Ignored while inactive, so a hidden slot does not flip isOpen.
        if (!this.gameObject.activeSelf)
            return;
        isOpen = !isOpen;
        NGUITools.SetActive(OpenContent, isOpen);
        NGUITools.SetActive(normalBg.gameObject, false);
        // Bounds are measured after a short delay, once the toggled content is active; the
        // background stays hidden until then.
        Utils.ExecuteInSecs(0.01f, () =>
        {
            if (!isOpen)
            {
                normalBg.height = 255;
            }
            else
            {
                Bounds b = NGUIMath.CalculateRelativeWidgetBounds(this.transform, false);
                // The first expansion uses the measured height and later ones add 80; for example,
                // bounds 300 high give 300, then 380.
                if (fistTime)
                {
                    fistTime = false;
                    normalBg.height = (int)b.size.y;
                }
                else
                {
                    normalBg.height = (int)b.size.y + 80;
                }
            }
            NGUITools.SetActive(normalBg.gameObject, true);
            // The collider is placed on the parent and fitted to its widgets.
            NGUITools.AddWidgetCollider(transform.parent.gameObject);
            childContainer.Reposition();
            if (OnOpenCallBackDelegate != null)
                OnOpenCallBackDelegate();
        });       
    }
    /// <summary>
    /// Releases the portrait built by HandyBuild; OpeningRallySlotItem.Clear calls this.
    /// </summary>
    public void Clear()
    {
        BuilderFactory.Instance.Release(playerIcon);
    }
}
