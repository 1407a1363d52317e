/*
 * Draws one talent-tree node: icon, name, tier numeral, level count and enabled colouring.
 * Assigning talentTreeId does all the drawing from the max-level and current-level config rows for
 * that tree. A click reports the stored id through onTalentSlotClick.
 */
using UnityEngine;
using System;

public class TalentSlot : MonoBehaviour
{
    public Action<long> onTalentSlotClick;

    [Serializable]
    public class Panel
    {
        /// <summary>
        /// Level label colours for trees whose requirements are met or unmet.
        /// </summary>
        public Color CL_enable;
        public Color CL_disable;

        public UITexture icon;
        public UILabel talentName;
        public UILabel talentAdvanceName; 
        public Transform talentFrame;
        public Transform talentAdvanceFrame;
        public Transform talentLevelContainer;
        public UILabel talentLevel;
        public Transform talentAdvanceLevelContainer;
        public UILabel telentAdvanceLevel;
        public UIDragScrollView dragScrollView;
    }

    long _talentTreeId;

    [SerializeField]
    public Panel panel;

    /// <summary>
    /// Write-only. It shows or hides the basic and advanced name labels together.
    /// </summary>
    public bool hideTitle
    {
        set
        {
            panel.talentName.gameObject.SetActive(!value);
            panel.talentAdvanceName.gameObject.SetActive(!value);
        }
    }

    /// <summary>
    /// Write-only. It affects only the basic level container, not the container for the advanced
    /// numeral.
    /// </summary>
    public bool hideLevel
    {
        set
        {
            panel.talentLevelContainer.gameObject.SetActive(!value);
        }
    }

    public long talentTreeId
    {
        get { return _talentTreeId; }
        // A value of zero is ignored and leaves the previous drawing. The icon is rebuilt only
        // when the id changes, which works because the comparison runs before _talentTreeId is
        // overwritten.
        set
        {
            if(value != 0)
            {
                PlayerTalentInfo maxLevelInfo = ConfigManager.inst.DB_PlayerTalent.GetMaxLevelTalentByTalentTreeId(value);
                PlayerTalentInfo curLevelInfo = ConfigManager.inst.DB_PlayerTalent.GetCurrentLevelTalentByTalentTreeId(value);

                if (_talentTreeId != value)
                {
                    BuilderFactory.Instance.HandyBuild(panel.icon, maxLevelInfo.imagePath, null, true);
                }

                _talentTreeId = value;
                // The max-level row's tier picks the frame. Tier -1 uses the advanced frame with
                // both level containers hidden, 0 uses the basic frame with the level only, and 1
                // to 3 add the numeral I, II or III. Any other tier leaves the visibility as it
                // was.
                switch(maxLevelInfo.tier)
                {
                    //no advance
                    case -1:
                        panel.talentAdvanceLevelContainer.gameObject.SetActive(false);
                        panel.talentLevelContainer.gameObject.SetActive(false);
                        panel.talentFrame.gameObject.SetActive(false);
                        panel.talentAdvanceFrame.gameObject.SetActive(true);
                        panel.talentAdvanceName.text = maxLevelInfo.Loc_name;
                        break;

                    //it`s basic level
                    case 0:
                        panel.talentAdvanceLevelContainer.gameObject.SetActive(false);
                        panel.talentLevelContainer.gameObject.SetActive(true);
                        panel.talentFrame.gameObject.SetActive(true);
                        panel.talentAdvanceFrame.gameObject.SetActive(false);
                        panel.talentName.text = maxLevelInfo.Loc_name;
                        break;

                    //1 advance
                    case 1:
                        panel.talentAdvanceLevelContainer.gameObject.SetActive(true);
                        panel.talentLevelContainer.gameObject.SetActive(true);
                        panel.telentAdvanceLevel.text = "I";
                        panel.talentFrame.gameObject.SetActive(true);
                        panel.talentAdvanceFrame.gameObject.SetActive(false);
                        panel.talentName.text = maxLevelInfo.Loc_name;
                        break;

                    //2 advance
                    case 2:
                        panel.talentAdvanceLevelContainer.gameObject.SetActive(true);
                        panel.talentLevelContainer.gameObject.SetActive(true);
                        panel.telentAdvanceLevel.text = "II";
                        panel.talentFrame.gameObject.SetActive(true);
                        panel.talentAdvanceFrame.gameObject.SetActive(false);
                        panel.talentName.text = maxLevelInfo.Loc_name;
                        break;

                    //3 advance
                    case 3:
                        panel.talentAdvanceLevelContainer.gameObject.SetActive(true);
                        panel.talentLevelContainer.gameObject.SetActive(true);
                        panel.telentAdvanceLevel.text = "III";
                        panel.talentFrame.gameObject.SetActive(true);
                        panel.talentAdvanceFrame.gameObject.SetActive(false);
                        panel.talentName.text = maxLevelInfo.Loc_name;
                        break;
                }

                // Unmet requirements grey the icon and give both level labels the disable colour.
                if(ConfigManager.inst.DB_PlayerTalent.IsTalentTreeRequirementsComplete(_talentTreeId))
                {
                    GreyUtility.Normal(panel.icon.gameObject);
                    panel.talentLevel.color = panel.CL_enable;
                    panel.telentAdvanceLevel.color = panel.CL_enable;
                }
                else
                {
                    GreyUtility.Grey(panel.icon.gameObject);
                    panel.talentLevel.color = panel.CL_disable;
                    panel.telentAdvanceLevel.color = panel.CL_disable;
                }

                // No current-level row means nothing is learned yet. A tree with max level 5 shows
                // 0/5, or 3/5 at level 3.
                if(curLevelInfo == null)
                {
                    panel.talentLevel.text = string.Format("{0}/{1}", 0, maxLevelInfo.maxLevel);
                }
                else
                {
                    panel.talentLevel.text = string.Format("{0}/{1}", curLevelInfo.level, maxLevelInfo.maxLevel);
                }

                // Runs after the switch and shows only the name label the tier uses, and the basic
                // level container unless the tier is -1.
                panel.talentName.gameObject.SetActive(maxLevelInfo.tier != -1);
                panel.talentAdvanceName.gameObject.SetActive(maxLevelInfo.tier == -1);
                hideLevel = maxLevelInfo.tier == -1;
            }
        }
    }

    /// <summary>
    /// Reports the stored tree id, which is 0 if talentTreeId was never set to a non-zero value.
    /// </summary>
    public void OnSlotClick()
    {
        if(onTalentSlotClick != null)
        {
            onTalentSlotClick(_talentTreeId);
        }
    }

    /// <summary>
    /// Toggles the BoxCollider on the icon object, not on this slot.
    /// </summary>
    public void ToggleBoxcollider(bool enable)
    {
        this.panel.icon.GetComponent<BoxCollider>().enabled = enable;
    }
}
