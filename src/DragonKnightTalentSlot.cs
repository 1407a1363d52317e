/*
 * Draws one talent tree node, with its icon, name, tier numeral and "current/max" level, and
 * reports clicks with the tree id. Assigning talentTreeId does all the drawing. It reads the
 * max-level config for the icon, name and tier, and the current-level config for the level count.
 * The slot is greyed when the tree's requirements are not complete. Tier -1 uses the advanced
 * frame and name with no level, tier 0 uses the plain frame, and tiers 1 to 15 also show a Roman
 * numeral.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class DragonKnightTalentSlot : MonoBehaviour
{
    public Action<long> onTalentSlotClick;
    private long _talentTreeId = 0;

    [SerializeField]
    public Panel panel;
    /// <summary>
    /// Indexed by tier minus one, so tier 3 shows "III"; a tier above 15 matches no branch and
    /// leaves the frames as they were.
    /// </summary>
    private List<string> romanNumbers = new List<string>() { "I", "II", "III", "IV", "V", "VI", "VII", "VIII", "IX", "X", "XI", "XII", "XIII", "XIV", "XV" };

    /// <summary>
    /// The hideTitle and hideLevel properties are write-only; the next talentTreeId assignment
    /// overrides what they set.
    /// </summary>
    public bool hideTitle
    {
        set
        {
            panel.talentName.gameObject.SetActive(!value);
            panel.talentAdvanceName.gameObject.SetActive(!value);
        }
    }

    public bool hideLevel
    {
        set
        {
            panel.talentLevelContainer.gameObject.SetActive(!value);
        }
    }

    public long talentTreeId
    {
        get
        {
            return _talentTreeId;
        }
        set
        {
            // Assigning 0 changes nothing: the previous id and display stay.
            if (value != 0)
            {
                var talentInfo = ConfigManager.inst.DB_DragonKnightTalent.GetMaxLevelTalentByTalentTreeId(value);
                var currentTalent = ConfigManager.inst.DB_DragonKnightTalent.GetCurrentLevelTalentByTalentTreeId(value);
                // The icon is only rebuilt when the id changes, so redrawing with the same id
                // skips the image load.
                if (_talentTreeId != value)
                {
                    BuilderFactory.Instance.HandyBuild(panel.icon, talentInfo.imagePath, (success, obj, param) => { }, true);
                }
                _talentTreeId = value;
                // Tier -1 marks an advanced talent: no level or numeral containers, and the
                // advanced frame and name instead of the plain ones.
                if (talentInfo.tier == -1)
                {
                    panel.talentAdvanceLevelContainer.gameObject.SetActive(false);
                    panel.talentLevelContainer.gameObject.SetActive(false);
                    panel.talentFrame.gameObject.SetActive(false);
                    panel.talentAdvanceFrame.gameObject.SetActive(true);
                    panel.talentAdvanceName.text = talentInfo.LocName;
                }
                else if (talentInfo.tier == 0)
                {
                    panel.talentAdvanceLevelContainer.gameObject.SetActive(false);
                    panel.talentLevelContainer.gameObject.SetActive(true);
                    panel.talentFrame.gameObject.SetActive(true);
                    panel.talentAdvanceFrame.gameObject.SetActive(false);
                    panel.talentName.text = talentInfo.LocName;
                }
                else if (talentInfo.tier > 0 && talentInfo.tier <= romanNumbers.Count)
                {
                    panel.talentAdvanceLevelContainer.gameObject.SetActive(true);
                    panel.talentLevelContainer.gameObject.SetActive(true);
                    panel.telentAdvanceLevel.text = romanNumbers[talentInfo.tier - 1];
                    panel.talentFrame.gameObject.SetActive(true);
                    panel.talentAdvanceFrame.gameObject.SetActive(false);
                    panel.talentName.text = talentInfo.LocName;
                }

                // The requirement check uses _talentTreeId, which already holds the new value; it
                // switches both the icon grey state and the colour of both level labels.
                if (ConfigManager.inst.DB_DragonKnightTalent.IsTalentTreeRequirementsComplete(_talentTreeId))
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
                // A tree with no learned level shows zero, e.g. "0/5" when maxLevel is 5.
                if (currentTalent == null)
                {
                    panel.talentLevel.text = string.Format("{0}/{1}", 0, talentInfo.maxLevel);
                }
                else
                {
                    panel.talentLevel.text = string.Format("{0}/{1}", currentTalent.level, talentInfo.maxLevel);
                }
                // Every assignment shows only the name label its tier uses and, except for tier -1,
                // the level container, undoing any earlier hideTitle or hideLevel.
                panel.talentName.gameObject.SetActive(talentInfo.tier != -1);
                panel.talentAdvanceName.gameObject.SetActive(talentInfo.tier == -1);
                hideLevel = talentInfo.tier == -1;
            }
        }
    }

    public void OnSlotClick()
    {
        if (onTalentSlotClick != null)
        {
            onTalentSlotClick(_talentTreeId);
        }
    }

    /// <summary>
    /// The collider toggled is the one on the icon's object.
    /// </summary>
    public void ToggleBoxcollider(bool enable)
    {
        panel.icon.GetComponent<BoxCollider>().enabled = enable;
    }

    [Serializable]
    public class Panel
    {
        /// <summary>
        /// CL_enable and CL_disable colour the level and tier labels for met and unmet
        /// requirements.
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
}
