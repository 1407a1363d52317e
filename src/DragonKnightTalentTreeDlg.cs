/*
 * Dialog that shows one of three dragon knight talent trees, with tabs, prerequisite lines between
 * nodes, the remaining skill points and a reset button. OnShow picks the tree from its parameter
 * or from the index saved in PlayerPrefsEx. ChangeTag saves the index, recolours the panel and
 * calls FreshTreeData, which fills a pool of 50 slot objects and a growing pool of line objects.
 * Data events and the enhance popup's full-level report only set needUpdate, and Update then
 * redraws without scrolling back. A full-level report also stores reqId and treeIndex, so on the
 * next redraw of that tree, unlearned slots that require that talent play an unlock effect.
 */
using DB;
using I2.Loc;
using System;
using System.Collections;
using System.Collections.Generic;
using UI;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class DragonKnightTalentTreeDlg : Dialog
{
    public class Parameter : Dialog.DialogParameter
    {
        public int index;
    }

    /// <summary>
    /// Title keys use the same 0-based order as the tabs; the config tree index is this index plus
    /// one.
    /// </summary>
    public static string[] Titles = new string[] { "dragon_knight_skills_berserker_title", "dragon_knight_skills_knight_title", "dragon_knight_skills_mage_title" };
    /// <summary>
    /// Slot layout is x = 400 + 230 * tier and y = 180 * (row - 2); tier 2, row 1 lands at (860,
    /// -180).
    /// </summary>
    public const int FIRST_SLOT_DELTA = 400;
    public const int SLOT_HER_STEP = 230;
    public const int SLOT_VET_STEP = 180;
    private const string VFX_PATH = "Prefab/VFX/fx_unlock";
    private const int INVALID_FLAG = -1;
    private bool needUpdate = false;
    private int tagIndex = 0;
    /// <summary>
    /// reqId and treeIndex hold the talent id and 1-based tree index from the last full-level
    /// report, or -1 when none is pending.
    /// </summary>
    private long reqId = INVALID_FLAG;
    private int treeIndex = INVALID_FLAG;
    [UnityEngine.SerializeField]
    private Panel panel;
    private List<long> vfxCreatedList = new List<long>();
    
    [System.Serializable]
    protected class Panel
    {
        private bool isInit;
        public const int MAX_TALENT_SLOT_NUM = 50;
        /// <summary>
        /// Tints per tree, in the same order as Titles, each with alpha 141/255.
        /// </summary>
        public Color[] backgroundColor = new Color[] { new Color(255f/255f, 74f/255f, 74f/255f, 141f/255f), new Color(73f/255f, 255f/255f, 97f/255f, 141f/255f), new Color(73f/255f, 81f/255f, 255f/255f, 141f/255f) };
        public UITexture backgroundCircle;
        public UITexture backgroundImage;
        public TweenColor backgroundTweenCircle;
        public TweenColor backgroundTweenImage;
        public UILabel talentLeftPoint;
        public UILabel[] talentTreeTitle;
        public Transform[] talentTitleBackground;
        public UIScrollView panelScrollView;
        public List<TalentLine> lines = new List<TalentLine>();
        public int usedLineNum = 0;
        public Transform linesParent;
        public TalentLine lineOrg;
        public Material[] lineMats;
        public List<DragonKnightTalentSlot> slots = new List<DragonKnightTalentSlot>();
        public int usedSlotNum = 0;
        public Transform slotsParent;
        public DragonKnightTalentSlot talentSlotOrg;
        public UIButton BT_Reset;

        /// <summary>
        /// Stays -1 until the first SetTitleIndex call, which sets the colours at once instead of
        /// tweening them.
        /// </summary>
        private int titleCurIndex = INVALID_FLAG;

        public void SetTitleIndex(int titleIndex)
        {
            TweenBackgroundImage(titleIndex, titleCurIndex == INVALID_FLAG);
            for (int i = 0; i < talentTitleBackground.Length; i++)
            {
                talentTitleBackground[i].gameObject.SetActive(false);
            }
            talentTitleBackground[titleIndex].gameObject.SetActive(true);
            if (lineMats != null)
            {
                for (int i = 0; i < lineMats.Length; i++)
                {
                    // The tint is written to the shared line materials, so every line drawn with
                    // them changes colour together.
                    lineMats[i].SetColor("_TintColor", this.backgroundColor[titleIndex]);
                }
            }
            titleCurIndex = titleIndex;
        }
        private void TweenBackgroundImage(int titleIndex, bool imd = true)
        {
            if (imd)
            {
                backgroundCircle.color = this.backgroundColor[titleIndex];
                backgroundImage.color = this.backgroundColor[titleIndex];
            }
            else
            {
                // Later tab changes fade both backgrounds to the new tint over 0.3 seconds.
                TweenColor.Begin(backgroundCircle.gameObject, 0.3f, backgroundColor[titleIndex]);
                TweenColor.Begin(backgroundImage.gameObject, 0.3f, backgroundColor[titleIndex]);
            }
        }
        /// <summary>
        /// Builds the 50 hidden slot objects only once; FreshTreeData then uses the first
        /// usedSlotNum of them in order.
        /// </summary>
        public void Init()
        {
            if (!isInit)
            {
                for (int i = 0; i < MAX_TALENT_SLOT_NUM; i++)
                {
                    GameObject slotObj = NGUITools.AddChild(slotsParent.gameObject, talentSlotOrg.gameObject);
                    // Slot names start at Talent_slot_100.
                    slotObj.name = string.Format("Talent_slot_{0}", i + 100);
                    slots.Add(slotObj.GetComponent<DragonKnightTalentSlot>());
                    slotObj.SetActive(false);
                }
                usedSlotNum = 0;
                isInit = true;
            }
        }
    }

    
    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        // Resetting tagIndex to -1 makes ChangeTag redraw even when the same tree as last time is
        // requested.
        tagIndex = INVALID_FLAG;
        if (orgParam == null)
        {
            // Without a parameter, the saved tree index is used, with 1 as the default.
            ChangeTag(PlayerPrefsEx.GetInt("dragon_knight_talent_tree_index", 1));
        }
        else
        {
            DragonKnightTalentTreeDlg.Parameter p = orgParam as DragonKnightTalentTreeDlg.Parameter;
            ChangeTag(p.index);
        }
        // Data handlers are added after the first draw and removed in OnHide.
        AddEventHandler();
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
        ClearVfxHandle();
        RemoveEventHandler();
    }

    public void Update()
    {
        if (needUpdate)
        {
            // However many events arrive in a frame, the tree redraws at most once per frame and
            // keeps its scroll position.
            FreshTreeData(tagIndex, false);
        }
    }

    private void ChangeTag(int treeIndex)
    {
        // Clicking the tab that is already shown does nothing.
        if (tagIndex == treeIndex)
        {
            return;
        }
        tagIndex = treeIndex;
        PlayerPrefsEx.SetInt("dragon_knight_talent_tree_index", treeIndex);
        PlayerPrefsEx.Save();
        panel.SetTitleIndex(tagIndex);
        FreshTreeData(tagIndex);
    }

    private void FreshTreeData(int tmpTreeIndex = 0, bool scollBack = true)
    {
        needUpdate = false;
        panel.Init();
        for (int i = 0; i < panel.talentTreeTitle.Length; ++i)
        {
            panel.talentTreeTitle[i].text = string.Format("{0} [F9B845]{1}[-]", ScriptLocalization.Get(Titles[i], true), DBManager.inst.DB_DragonKnightTalent.GetTalentTreeTalentCount(i + 1));
        }
        var data = DBManager.inst.DB_DragonKnight.Get(PlayerData.inst.uid);
        if (null != data)
        {
            panel.talentLeftPoint.text = string.Format("{0}: {1}", Utils.XLAT("player_profile_skill_points"), data.TalentPoint);
        }
        // The config lookup takes the 1-based tree index.
        var talentInfos = ConfigManager.inst.DB_DragonKnightTalentTree.GetTalentsByTreeIndex(tmpTreeIndex + 1);
        if (talentInfos != null)
        {
            panel.usedSlotNum = talentInfos.Count;
        }
        else
        {
            panel.usedSlotNum = 0;
        }
        // Lines are hidden and their count reset before SetSlot adds each slot's prerequisite
        // lines again from the start of the pool.
        ClearLine();
        for (int i = 0; i < panel.usedSlotNum; i++)
        {
            SetSlot(panel.slots[i], talentInfos[i]);
        }
        // treeIndex is 1-based, so it is compared with tmpTreeIndex + 1; once that tree has
        // redrawn, the pending effect is cleared so it plays only once.
        if (tmpTreeIndex + 1 == treeIndex)
        {
            reqId = INVALID_FLAG;
            treeIndex = INVALID_FLAG;
        }
        // Pool slots beyond this tree's talent count are hidden.
        for (int i = panel.usedSlotNum; i < panel.slots.Count; ++i)
        {
            panel.slots[i].gameObject.SetActive(false);
        }
        if (scollBack)
        {
            panel.panelScrollView.ResetPosition();
        }
        CheckResetButtonState();
    }

    private void SetSlot(DragonKnightTalentSlot slot, DragonKnightTalentTreeInfo talentTreeInfo)
    {
        slot.gameObject.SetActive(true);
        slot.talentTreeId =  talentTreeInfo.internalId;
        slot.onTalentSlotClick = this.OnTalentSlotClick;
        slot.panel.dragScrollView.scrollView = panel.panelScrollView;
        slot.transform.localPosition = new Vector3(FIRST_SLOT_DELTA + SLOT_HER_STEP * talentTreeInfo.tier, SLOT_VET_STEP * (talentTreeInfo.row - 2f), 0);
        DragonKnightTalentInfo talent = ConfigManager.inst.DB_DragonKnightTalent.GetCurrentLevelTalentByTalentTreeId(talentTreeInfo.internalId);
        Requirements talentTreeReq = ConfigManager.inst.DB_DragonKnightTalent.GetRequirementsByTalentTreeId(talentTreeInfo.internalId);
        List<long> reqTalentIds = new List<long>();
        if (talentTreeReq != null)
        {
            var enumerator = talentTreeReq.requires.Keys.GetEnumerator();
            while (enumerator.MoveNext())
            {
                long reqTalentId = 0L;
                // Each requirement key is converted to a talent id through
                // DatabaseTools.UpdateData before it is used.
                DatabaseTools.UpdateData(enumerator.Current, ref reqTalentId);
                reqTalentIds.Add(reqTalentId);
                // A line is lit only when this talent has a learned level and the required talent
                // is owned.
                SetLine(talentTreeInfo.internalId, reqTalentId, talent != null && DBManager.inst.DB_DragonKnightTalent.IsTalentOwned(reqTalentId));
            }
        }
        // The unlock effect plays on slots that require the talent just reported as full and are
        // not learned yet.
        if (reqTalentIds.Contains(reqId) && talent == null)
        {
            StartCoroutine(PlayEffect(0.2f, slot.transform));
        }
    }

    /// <summary>
    /// Waits before creating the effect and keeps its handle, so ClearVfxHandle can delete it when
    /// the dialog hides.
    /// </summary>
    private IEnumerator PlayEffect(float time, Transform parent)
    {
        yield return new WaitForSeconds(time);
        long vfxHandle = VfxManager.Instance.CreateAndPlay(VFX_PATH, parent);
        AudioManager.Instance.PlaySound("sfx_lord_talent_unlock", false);
        vfxCreatedList.Add(vfxHandle);
    }

    private void ClearVfxHandle()
    {
        if(vfxCreatedList != null)
        {
            for (int i = 0; i < vfxCreatedList.Count; i++)
            {
                VfxManager.Instance.Delete(vfxCreatedList[i]);
            }
            vfxCreatedList.Clear();
        }
    }

    private void SetLine(long endTalentTreeId, long startTalentId, bool active = false)
    {
        // The line pool only grows; lines are reused across redraws and never destroyed here.
        while (panel.usedLineNum >= panel.lines.Count)
        {
            GameObject lineObj = NGUITools.AddChild(panel.linesParent.gameObject, panel.lineOrg.gameObject);
            lineObj.name = string.Format("line_{0}", 100 + panel.lines.Count);
            panel.lines.Add(lineObj.GetComponent<TalentLine>());
            lineObj.SetActive(false);

        }
        // The line starts at the required talent's tree node, found by resolving the talent id to
        // its tree id and then to that tree's info.
        DragonKnightTalentTreeInfo treeInfo = ConfigManager.inst.DB_DragonKnightTalentTree.GetTalentTreeInfo(ConfigManager.inst.DB_DragonKnightTalent.GetDragonKnightTalentInfo(startTalentId).talentTreeInternalId);
        DragonKnightTalentTreeInfo endInfo = ConfigManager.inst.DB_DragonKnightTalentTree.GetTalentTreeInfo(endTalentTreeId);
        panel.lines[panel.usedLineNum].gameObject.SetActive(true);
        panel.lines[panel.usedLineNum].SetPosition(endInfo.tier, endInfo.row, treeInfo.tier, treeInfo.row, active);
        panel.usedLineNum++;
    }

    private void ClearLine()
    {
        for(int i=0;i< panel.lines.Count; i++)
        {
            panel.lines[i].gameObject.SetActive(false);
            panel.usedLineNum = 0;
        }
    }

    private void AddEventHandler()
    {
        DBManager.inst.DB_DragonKnight.onDataChanged += DragonKnightDataChanged;
        DBManager.inst.DB_DragonKnightTalent.onDataChanged += OnTalentDataChange;
        DBManager.inst.DB_DragonKnightTalent.onDataRemoved += OnTalentDataChange;
    }

    private void RemoveEventHandler()
    {
        DBManager.inst.DB_DragonKnight.onDataChanged -= DragonKnightDataChanged;
        DBManager.inst.DB_DragonKnightTalent.onDataChanged -= OnTalentDataChange;
        DBManager.inst.DB_DragonKnightTalent.onDataRemoved -= OnTalentDataChange;
    }

    public void CheckResetButtonState()
    {
        // Reset is enabled whenever the talent store holds any record.
        panel.BT_Reset.isEnabled = DBManager.inst.DB_DragonKnightTalent.Datas.Count>0;
    }

    public void OnTalentDataChange(long talentId)
    {
        needUpdate = true;
    }

    public void OnTalentDataChange()
    {
        needUpdate = true;
    }

    public void DragonKnightDataChanged(DragonKnightData dragonKnightData)
    {
        // Changes to other users' dragon knight data are ignored.
        if (dragonKnightData != null && dragonKnightData.UserId == PlayerData.inst.uid)
        {
            needUpdate = true;
        }
    }

    public void OnTreeTag1Click()
    {
        // Tab buttons pass 0-based tree indices.
        ChangeTag(0);
    }

    public void OnTreeTag2Click()
    {
        ChangeTag(1);
    }

    public void OnTreeTag3Click()
    {
        ChangeTag(2);
    }

    public void OnTalentSlotClick(long talentTreeId)
    {
        DragonKnightTalentEnhancePopup.Parameter p = new DragonKnightTalentEnhancePopup.Parameter();
        p.talentTreeId = talentTreeId;
        var pop = UIManager.inst.OpenPopup("DragonKnight/DragonKnightTalentEnhancePopup", p) as DragonKnightTalentEnhancePopup;
        // Each opened enhance popup reports full-level talents back here through NeedShowEffect.
        pop.onTalentLvlUpFull += NeedShowEffect;
    }

    private void NeedShowEffect(long internalId, int tree)
    {
        reqId = internalId;
        treeIndex = tree;
        needUpdate = true;
    }

    public void OnResetButtonClick()
    {
        UseOrBuyAndUseItemPopup.Parameter param = new UseOrBuyAndUseItemPopup.Parameter();
        param.itemStaticInfo = ConfigManager.inst.DB_Items.GetItem("item_dragon_knight_talent_reset");
        // No callback is set; the tree refreshes through the data change handlers instead.
        param.callback = null;
        param.titleText = Utils.XLAT("talent_uppercase_reset_points_title");
        param.btnText = Utils.XLAT("talent_reset_points_button");
        UIManager.inst.OpenPopup("UseOrBuyAndUseItemPopup", param);
    }
}
