/*
 * Builds and shows the list of active talent skill slots. Init clones the hidden template slot
 * once per configured slot and wires each click to the detail popup. Show then fills the slots so
 * that skills usable in the hero's current group come first, and closes any open detail.
 */
using UnityEngine;
using UI;
using System;
using UI.Tutorials;
using System.Collections.Generic;

public class TalentMiniDlg : MonoBehaviour
{
    [Serializable]
    protected class Panel
    {
        public UIViewport viewPort;
        public TalentMiniSlot miniSlotOrg;
        public UIWidget slotWidget;
        public UIScrollView scrollView;
        public UITable tabel;
        public UIDraggableCamera m_DraggableCamera;
        public UIDragCamera m_DragCamera;
        public UIViewport m_Viewport;
        public List<TalentMiniSlot> slots = new List<TalentMiniSlot>();
        public TalentMiniDetailDlg detailDlg;
    }

    [SerializeField]
    Panel panel;

    Vector3 vector3 = new Vector3(841f, -194.87f);

    /// <summary>
    /// Must run before Show, because Show indexes panel.slots up to slotCount and only Init creates
    /// those slots. Clones are named slot_100, slot_101 and so on.
    /// </summary>
    public void Init()
    {
        int slotCount = ConfigManager.inst.DB_HeroTalentActive.slotCount;
        panel.slots.Clear();
        for (int i = 0; i < slotCount; ++i)
        {
            GameObject slotGO = NGUITools.AddChild(panel.tabel.gameObject, panel.miniSlotOrg.gameObject);
            slotGO.name = string.Format("slot_{0}", 100 + i);
            slotGO.SetActive(true);
            TalentMiniSlot slot = slotGO.GetComponent<TalentMiniSlot>();
            slot.onSkillClick = OnSlotClick;
            panel.slots.Add(slot);
        }

        panel.m_Viewport.sourceCamera = UIManager.inst.ui2DCamera;
        panel.m_DraggableCamera.gameObject.SetActive(true);
        panel.m_DragCamera.enabled = true;

        panel.scrollView.ResetPosition();

        Hide();
    }

    public void Show()
    {
        gameObject.SetActive(true);
        panel.scrollView.ResetPosition();

        panel.detailDlg.Close();

        if (panel.viewPort.sourceCamera == null)
        {
            panel.viewPort.sourceCamera = UIManager.inst.ui2DCamera;
        }

        // Makes two passes over the same config rows. The first places skills in the current group
        // and the second places the rest; the two tests are opposites, so slotIndex ends at slotCount.
        // With three skills where only the second and third are in the group, the slots get
        // second, third, first.
        int slotIndex = 0;
        for (var i = 0; i < ConfigManager.inst.DB_HeroTalentActive.slotCount; i++)
        {
            HeroTalentActiveInfo activeSkill = ConfigManager.inst.DB_HeroTalentActive.GetSkillBySlotIndex(i + 1);
            DB.TalentData talentData = DB.DBManager.inst.DB_Talent.Get(activeSkill.skillId);

            if (talentData != null && talentData.InCurrentGroup(PlayerData.inst.heroData.skillGroupId))
            {
                panel.slots[slotIndex++].Setup(activeSkill.internalId);
            }
        }

        for (var i = 0; i < ConfigManager.inst.DB_HeroTalentActive.slotCount; i++)
        {
            HeroTalentActiveInfo activeSkill = ConfigManager.inst.DB_HeroTalentActive.GetSkillBySlotIndex(i + 1);
            DB.TalentData talentData = DB.DBManager.inst.DB_Talent.Get(activeSkill.skillId);

            if (talentData == null || (talentData != null && !talentData.InCurrentGroup(PlayerData.inst.heroData.skillGroupId)))
            {
                panel.slots[slotIndex++].Setup(activeSkill.internalId);
            }
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnSlotClick(long skillInternalId)
    {
        panel.detailDlg.Open(skillInternalId);
    }

    /// <summary>
    /// Fills the fields by child path and disables the template so only the clones show. It also
    /// resets the template slot and the detail popup.
    /// </summary>
    public void Reset()
    {
        GameObject tGo = transform.Find("BottomList/SkillSlotOrg").gameObject;
        panel.miniSlotOrg = tGo.GetComponent<TalentMiniSlot>();
        panel.slotWidget = tGo.GetComponent<UIWidget>();
        panel.miniSlotOrg.Reset();
        panel.miniSlotOrg.gameObject.SetActive(false);

        tGo = transform.Find("BottomList/svCamera").gameObject;
        panel.viewPort = tGo.GetComponent<UIViewport>();
        tGo = transform.Find("BottomList/Slots").gameObject;
        panel.scrollView = tGo.GetComponent<UIScrollView>();

        tGo = transform.Find("SkillDetail").gameObject;
        panel.detailDlg = tGo.GetComponent<TalentMiniDetailDlg>();
        panel.detailDlg.Reset();
    }
}
