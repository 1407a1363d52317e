/*
 * Shows one of three talent trees. Pooled slot objects are laid out from the tree config, and
 * lines are drawn to each slot's prerequisites under headers with per-tree talent counts and
 * remaining skill points. OnShow picks the tree from the parameter or a saved preference and
 * subscribes to hero and talent data events, which OnHide removes. Those events only set
 * needUpdate, so Update redraws at most once per frame. A button bar switches the player's skill
 * group by request, and bar entries beyond the allowed count are locked and lead to the VIP
 * dialog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UI;
using DB;
using I2.Loc;

public class TalentTreeDlg : Dialog
{
    /// <summary>
    /// Slot layout in local units: x = 400 + 230 * tier, y = 180 * (row - 2). Example: tier 2, row
    /// 3 gives (860, 180).
    /// </summary>
    public const int FIRST_SLOT_DELTA = 400;
    public const int SLOT_HER_STEP = 230;
    public const int SLOT_VET_STEP = 180;
    private const string vfxpath = "Prefab/VFX/fx_unlock";
    private const int INVALIDFLAG = -1;
    /// <summary>
    /// Header localization keys by 0-based tree index; FreshTreeData pairs index i with tree id i +
    /// 1.
    /// </summary>
    static public string[] Titles = new string[]{"player_profile_skill_uppercase_war", "player_profile_skill_uppercase_economy", "player_profile_skill_uppercase_balance"};
    /// <summary>
    /// Scene references plus the slot and line pools; slots are created once up to
    /// MAX_TALENT_SLOT_NUM, while lines grow on demand.
    /// </summary>
    [System.Serializable]
    protected class Panel
    {
        public const int MAX_TALENT_SLOT_NUM = 50;
        /// <summary>
        /// Stays -1 until the first SetTitleIndex, which makes that first call set colors at once
        /// instead of tweening.
        /// </summary>
        private int titleCurIndex = -1;
        public UITexture backgroundCircle;
        public UITexture backgroundImage;
        public TweenColor backgroundTweenCircle;
        public TweenColor backgroundTweenImage;
        /// <summary>
        /// Tint per tree index, applied to both backgrounds and all line materials; the index must
        /// be 0..2.
        /// </summary>
        public Color[] backgroundColer = new Color[]
        {
            new Color(255f/255f,74f/255f,74f/255f,141f/255f),
            new Color(73f/255f,255f/255f,97f/255f,141f/255f),
            new Color(73f/255f,81f/255f,255f/255f,141f/255f)
        };
        public UILabel talentLeftPoint;
        public UILabel[] talentTreeTitle;
        public Transform[] talentTitleBackground;

        public UIScrollView panelScrollView;

        /// <summary>
        /// Lines in use this redraw; ClearLine resets it and SetLine advances it.
        /// </summary>
        public int usedLineNum;
        public Transform linesParent;
        public TalentLine lineOrg;
        public Material[] lineMats;
        public List<TalentLine> lines = new List<TalentLine>();

        /// <summary>
        /// Active slots for the current tree, set by FreshTreeData.
        /// </summary>
        public int usedSlotNum;
        public Transform slotsParent;
        public TalentSlot talentSlotOrg;
        public List<TalentSlot> slots = new List<TalentSlot>();

        public UIButton BT_Reset;

        /// <summary>
        /// Shows only the matching title background and tints the backgrounds and each line
        /// material with the tree's color; later calls tween over 0.3 s.
        /// </summary>
        public void SetTitleIndex(int titleIndex)
        {
            TweenBackgroundImage(titleIndex,titleCurIndex == -1);
            for(int i=0;i<talentTitleBackground.Length;i++)
            {
                talentTitleBackground[i].gameObject.SetActive(false);
            }
            talentTitleBackground[titleIndex].gameObject.SetActive(true);

            if (lineMats != null)
            {
                for (int i = 0; i < lineMats.Length; i++)
                {
                    lineMats[i].SetColor("_TintColor", backgroundColer[titleIndex]);
                }
            }
            titleCurIndex = titleIndex;
        }

        private void TweenBackgroundImage(int titleIndex,bool imd = true)
        {
            if (imd)
            {
                backgroundCircle.color = backgroundColer[titleIndex];
                backgroundImage.color = backgroundColer[titleIndex];
            }
            else
            {
                TweenColor.Begin(backgroundCircle.gameObject, 0.3f, backgroundColer[titleIndex]);
                TweenColor.Begin(backgroundImage.gameObject, 0.3f, backgroundColer[titleIndex]);
            }
        }

        private bool isInit = false;
        /// <summary>
        /// Creates the pool of 50 inactive slots named Talent_slot_100 to Talent_slot_149;
        /// FreshTreeData calls this on every redraw, and the flag makes repeat calls do nothing.
        /// </summary>
        public void Init()
        {
            if(!isInit)
            {
                for (int i = 0; i < MAX_TALENT_SLOT_NUM; i++)
                {
                    GameObject slotObj = NGUITools.AddChild(slotsParent.gameObject, talentSlotOrg.gameObject);
                    slotObj.name = string.Format("Talent_slot_{0}", 100 + i);
                    slots.Add(slotObj.GetComponent<TalentSlot>());
                    slotObj.SetActive(false);
                }
                usedSlotNum = 0;
                isInit = true;
            }
        }
    }
    /// <summary>
    /// index selects the tree 0..2 to open on.
    /// </summary>
    public class Parameter : Dialog.DialogParameter
    {
        public int index;
    }

    public UIButtonBar _bar;

    /// <summary>
    /// Set by data-change events and cleared in Update.
    /// </summary>
    private bool needUpdate = false;
    [SerializeField]
    private Panel panel;
    /// <summary>
    /// Shown tree; reset to -1 on show so ChangeTag never skips the first selection.
    /// </summary>
    private int tagIndex = 0;
    /// <summary>
    /// reqid and treeindex hold the talent id and tree id from the enhance popup's
    /// onTalentLvlUpFull until that tree redraws; -1 means none pending.
    /// </summary>
    private long reqid = -1;
    private int treeindex = -1;

    /// <summary>
    /// Allowed skill-group count: a base of 1 passed through the benefit calc for
    /// calc_talent_extra_scheme.
    /// </summary>
    private int GetEquipCanSwitchCount()
    {
        int baseCount = 1;
        baseCount = ConfigManager.inst.DB_BenefitCalc.GetFinalData(baseCount, "calc_talent_extra_scheme");
        return baseCount;
    }

    /// <summary>
    /// Raises the show event.
    /// </summary>
    /// <param name="orgParam">Org parameter.</param>
    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        tagIndex = -1;
        if (orgParam == null)
        {
            // With no parameter, the last saved tree opens, defaulting to index 1.
            ChangeTag(PlayerPrefsEx.GetInt("talentTreeIndex", 1));
        }
        else
        {
            var realParams = orgParam as Parameter;
            ChangeTag(realParams.index);
        }
       
        DB.DBManager.inst.DB_hero.onDataChanged += HeroDataChange;
        DB.DBManager.inst.DB_Talent.onDataChanged += OnTalentDataChange;
        DB.DBManager.inst.DB_Talent.onDataRemoved += OnTalentDataChange;

        // skillGroupId counts from 1, while bar indices count from 0.
        _bar.SelectedIndex = (int)PlayerData.inst.heroData.skillGroupId - 1;
        _bar.OnSelectedHandler += OnSelectedHandler;
    }

    /// <summary>
    /// Any bar selection sends a skill-group change using the bar's SelectedIndex.
    /// </summary>
    void OnSelectedHandler(int index)
    {
        OnSlotItemClick();
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
        _bar.OnSelectedHandler -= OnSelectedHandler;
        DB.DBManager.inst.DB_hero.onDataChanged -= HeroDataChange;
        DB.DBManager.inst.DB_Talent.onDataChanged -= OnTalentDataChange;
        DB.DBManager.inst.DB_Talent.onDataRemoved -= OnTalentDataChange;
    }

    public void Update()
    {
        // Folds any number of data events into one redraw that keeps the scroll position.
        if (needUpdate)
        {
            needUpdate = false;
            UpdateTalentSwitchStatus();
            FreshTreeData(tagIndex, false);
        }
    }

    /// <summary>
    /// Does nothing when the tree is already shown; otherwise saves the choice as the next default,
    /// retints, and redraws with the scroll reset.
    /// </summary>
    private void ChangeTag(int treeIndex)
    {
        if (tagIndex == treeIndex)
            return;
        tagIndex = treeIndex;
        PlayerPrefsEx.SetInt("talentTreeIndex", treeIndex);
        PlayerPrefsEx.Save();

        panel.SetTitleIndex(tagIndex);
        UpdateTalentSwitchStatus();
        FreshTreeData(tagIndex);
    }

    private void UpdateTalentSwitchStatus()
    {
        if (PlayerData.inst.heroData == null)
            return;

        // The bar is cleared and locks are re-added on each call.
        GameObject[] buttons = _bar.buttons;
        _bar.Clear();

        // Every bar button is checked for lock. An index i is locked when it reaches the allowed
        // set count, so with a count of 1, i = 0 is free and i = 1 is locked.
        for(var i = 0; i < buttons.Length; i++)
        {
            var index = i;
            if (GetEquipCanSwitchCount() <= index)
            {
                _bar.AddLock(index, OnLockItemClick);

                TalentSwitchSlot slo = buttons[i].GetComponent<TalentSwitchSlot>();

                slo.Lock();
            }
        }
    }

    /// <summary>
    /// Redraws the headers, skill points and slots for a 0-based treeIndex, while the config uses
    /// tree id treeIndex + 1. Lines are cleared first, slots 0..count-1 are filled in config order,
    /// and the remaining slots are hidden.
    /// </summary>
    private void FreshTreeData(int treeIndex = 0, bool scollBack = true)
    {
        panel.Init();
        for (int i = 0; i < panel.talentTreeTitle.Length; i++)
        {
            panel.talentTreeTitle[i].text = string.Format("{0} [F9B845]{1}[-]",ScriptLocalization.Get(Titles[i], true),DB.DBManager.inst.DB_Talent.GetTalentTreeTalentCount(i + 1));
        }
        var heroData = DB.DBManager.inst.DB_hero.Get(PlayerData.inst.uid);
        if (heroData != null)
        {
            panel.talentLeftPoint.text = string.Format("{0}: {1}", Utils.XLAT("player_profile_skill_points"), heroData.skill_points);
        }
        
        // A tree with no config entries shows zero slots.
        var talentTreeInfos = ConfigManager.inst.DB_TalentTree.GetTalentsByTreeIndex(treeIndex + 1);
        if (talentTreeInfos != null)
        {
            panel.usedSlotNum = talentTreeInfos.Count;
        }
        else
        {
            panel.usedSlotNum = 0;
        }

        ClearLine();
        for (int i = 0; i < panel.usedSlotNum; i++)
        {
            SetSlot(panel.slots[i], talentTreeInfos[i]);
        }
        // Placed after the slot loop: once the pending tree is redrawn, SetSlot has already
        // checked reqid, so the pending effect is cleared.
        if (treeIndex + 1 == treeindex)
        {
            reqid = -1;
            treeindex = -1;
        }
        for (int i = panel.usedSlotNum; i < panel.slots.Count; i++)
        {
             panel.slots[i].gameObject.SetActive(false);
        }
        // Update passes false, so data refreshes keep the scroll position.
        if (scollBack)
        {
            panel.panelScrollView.ResetPosition();
        }
        CheckResetButtonState();
    }
    
    /// <summary>
    /// Activates and positions a slot, wires its click handler and drag scroll view, then draws one
    /// line to each prerequisite. A line is active when this slot has a current-level talent and
    /// the prerequisite talent is owned.
    /// </summary>
    private void SetSlot(TalentSlot slot, TalentTreeInfo talentTreeInfo)
    {
        slot.gameObject.SetActive(true);
        slot.talentTreeId = talentTreeInfo.internalId;
        slot.onTalentSlotClick = OnTalentSlotClick;
        slot.panel.dragScrollView.scrollView = panel.panelScrollView;
        slot.transform.localPosition = new Vector3(FIRST_SLOT_DELTA+SLOT_HER_STEP * talentTreeInfo.tier, SLOT_VET_STEP * (talentTreeInfo.row - 2), 0);
        var curTalent = ConfigManager.inst.DB_PlayerTalent.GetCurrentLevelTalentByTalentTreeId(talentTreeInfo.internalId);
        var requirements = ConfigManager.inst.DB_PlayerTalent.GetRequirementsByTalentTreeId(talentTreeInfo.internalId);
        List<long> pre = new List<long>();
        if (requirements != null)
        {
            foreach (var tmp in requirements.requires.Keys)
            {
                long value = 0;
                // Each requirement key is converted into a talent id by DatabaseTools.UpdateData,
                // starting from 0.
                DB.DatabaseTools.UpdateData(tmp, ref value);
                pre.Add(value);
                //连线，当前天赋树节点到前置天赋节点
                SetLine(talentTreeInfo.internalId, value, curTalent != null && DB.DBManager.inst.DB_Talent.IsTalentOwned(value));
            }
        }
        // Plays the unlock effect after 0.2 s when the talent just reported by the enhance popup
        // is a prerequisite and this slot has no current-level talent.
        if (pre.Contains(reqid) && curTalent == null)
        {
            StartCoroutine(PlayEffect(0.2f, slot.transform));
        }

    }
    /// <summary>
    /// Waits, then spawns the unlock VFX under the slot and plays the unlock sound.
    /// </summary>
    private IEnumerator PlayEffect(float time,Transform parent)
    {

        yield return new WaitForSeconds(time);       
        VfxManager.Instance.CreateAndPlay(vfxpath, parent);
        AudioManager.Instance.PlaySound("sfx_lord_talent_unlock", false);
    }
    /// <summary>
    /// Adds inactive line copies until index usedLineNum exists. It then finds the start node
    /// through the prerequisite talent's tree id and places the line between the two tier/row
    /// positions.
    /// </summary>
    private void SetLine(long endTalentTreeId, long startTalentId, bool active = false)
    {
        while (panel.usedLineNum >= panel.lines.Count)
        {
            GameObject lineObj = NGUITools.AddChild(panel.linesParent.gameObject, panel.lineOrg.gameObject);
            lineObj.name = string.Format("line_{0}", 100 + panel.lines.Count);
            panel.lines.Add(lineObj.GetComponent<TalentLine>());
            lineObj.SetActive(false);
        }
        var startTalentSlot = ConfigManager.inst.DB_TalentTree.GetTalentTreeInfo(ConfigManager.inst.DB_PlayerTalent.GetPlayerTalentInfo(startTalentId).talentTreeInternalId);
        var endTalentSlot = ConfigManager.inst.DB_TalentTree.GetTalentTreeInfo(endTalentTreeId);
        panel.lines[panel.usedLineNum].gameObject.SetActive(true);
        panel.lines[panel.usedLineNum].SetPosition(endTalentSlot.tier, endTalentSlot.row, startTalentSlot.tier, startTalentSlot.row, active);
        panel.usedLineNum++;
    }

    /// <summary>
    /// Hides every pooled line so SetLine reuses them from index 0.
    /// </summary>
    private void ClearLine()
    {
        for (int i = 0; i < panel.lines.Count; i++)
        {
            panel.lines[i].gameObject.SetActive(false);
            panel.usedLineNum = 0;
        }
    }

    

    public void CheckResetButtonState()
    {
        panel.BT_Reset.isEnabled = DBManager.inst.DB_Talent.CanReset();
    }
    /// <summary>
    /// slot切换
    /// </summary>
    void OnSlotItemClick()
    {
        List<InventoryItemData> itemList = Utils.GetAllEquipedItemData(BagType.Hero);
        Hashtable data = new Hashtable();
        data.Add("uid", PlayerData.inst.uid);
        // group_id is 1-based, matching skillGroupId in OnShow.
        data.Add("group_id", _bar.SelectedIndex + 1);
        RequestManager.inst.SendRequest("Hero:changeSkillGroup", data, (bool ret, object d) =>
        {
            if (ret)
            {
                // Only a successful reply shows a toast.
                UIManager.inst.toast.Show(Utils.XLAT("toast_talents_quick_talents_success"), null, 3f);
            }
        },true);
    }

    /// <summary>
    /// 如果没有激活 slot扩展需求的vip权益值， 需要跳转vip界面进行激活
    /// </summary>
    void OnLockItemClick()
    {
        // Past the negative check, the popup text receives the VIP level as parameter 0, and Okay
        // opens the VIP dialog.
        int vipLevel = GetShouldActiveVipLevel();
        //vipLevel is no need
        if (vipLevel < 0)
        {
            return;
        }

        Dictionary<string, string> inParams = new Dictionary<string, string>();
        inParams.Add("0", GetShouldActiveVipLevel().ToString());

        MessageBoxWith1Button.Parameter processParam = new MessageBoxWith1Button.Parameter();
        processParam.Title = Utils.XLAT("talent_quick_talents_unlock_title");
        processParam.Content = ScriptLocalization.GetWithPara("talent_quick_talents_unlock_description", inParams, true);
        processParam.Okay = Utils.XLAT("vip_activate_button");
        processParam.OkayCallback += Skip2VipView;
        UIManager.inst.OpenPopup("MessageBoxWith1Button", processParam);
    }

    /// <summary>
    /// 激活slot扩展需求的VIP权益
    /// </summary>
    private int GetShouldActiveVipLevel()
    {
        // VIP level whose benefit is prop_talent_extra_scheme_value, from the VIP config.
        int level = ConfigManager.inst.DB_VIP_Level.GetVipLevelByBenefitId("prop_talent_extra_scheme_value");
        return level;
    }

    /// <summary>
    /// 跳转到VIP界面
    /// </summary>
    void Skip2VipView()
    {
        // Only a level above 0 opens the VIP dialog.
        int nextLevel = GetShouldActiveVipLevel();
        if (nextLevel > 0)
        {
            VIPBacePopup.Parameter popupParam = new VIPBacePopup.Parameter();
            popupParam.nextVipLevel = nextLevel;
            UIManager.inst.OpenDlg("VIP/VipBaseDlg", popupParam, true, true, true, null);
        }
    }
    
    /// <summary>
    /// 数据变更
    /// </summary>
    /// <param name="talentId"></param>
    public void OnTalentDataChange(long talentId)
    {
        // Only flags a redraw, which Update carries out.
        needUpdate = true;
    }

    /// <summary>
    /// Same as the other overload: only flags a redraw.
    /// </summary>
    public void OnTalentDataChange()
    {
        needUpdate = true;
    }
    
    /// <summary>
    /// 英雄数据变更
    /// </summary>
    /// <param name="uid"></param>
    public void HeroDataChange(long uid)
    {
        // Only changes to the local player's hero trigger a redraw.
        if (uid == PlayerData.inst.uid)
        {
            needUpdate = true;
        }
    }

    /// <summary>
    /// The three tree tabs map to indices 0, 1 and 2.
    /// </summary>
    public void OnTreeTag1Click()
    {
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

    /// <summary>
    /// Opens the enhance popup for the slot and listens for its level-up event so the next redraw
    /// can play the unlock effect.
    /// </summary>
    public void OnTalentSlotClick(long inTalentTreeId)
    {
        var dlg = UIManager.inst.OpenPopup("Talent/TalentEnhanceDlg", new TalentEnhanceDlg.Parameter { talentTreeId = inTalentTreeId}) as TalentEnhanceDlg;
        dlg.onTalentLvlUpFull += NeedShowEffect;
    }

    /// <summary>
    /// Records the talent and tree that the next redraw uses to choose which slot plays the unlock
    /// effect.
    /// </summary>
    private void NeedShowEffect(long internalid,int tree)
    {
        reqid = internalid;
        treeindex = tree;
    }

    /// <summary>
    /// Opens the use-or-buy popup for the item behind the shopitem_hero_skill_reset shop entry,
    /// with no callback.
    /// </summary>
    public void OnResetButtonClick()
    {
        ShopStaticInfo shopData = ConfigManager.inst.DB_Shop.GetShopData("shopitem_hero_skill_reset");
        UseOrBuyAndUseItemPopup.Parameter useItemParam = new UseOrBuyAndUseItemPopup.Parameter();
        useItemParam.itemStaticInfo = ConfigManager.inst.DB_Items.GetItem(shopData.Item_InternalId);
        useItemParam.callback = null;
        useItemParam.titleText = Utils.XLAT("talent_uppercase_reset_points_title");
        useItemParam.btnText = Utils.XLAT("talent_reset_points_button");
        UIManager.inst.OpenPopup("UseOrBuyAndUseItemPopup", useItemParam);
    }
}
