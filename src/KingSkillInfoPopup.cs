/*
 * Shows one king skill with its description, requirement rows and a use or search button, and
 * casts the skill on the server. Opening stores the skill, runs UpdateUI and subscribes to the
 * per-second tick, and closing unsubscribes. UpdateUI fills the static texts and sets
 * _detailsDirty, then the next Update calls UpdateDetails, which rebuilds the requirement rows and
 * decides _meetCondition. The per-second tick refreshes the cooldown label while _needUpdateCd is
 * set, and calls UpdateUI again once the cooldown runs out. The button handler then sends a
 * request, or hands off to HallOfKingdomUtils, depending on the skill type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UI;
using UnityEngine;

public class KingSkillInfoPopup
    : Popup
{
    /// <summary>
    /// Carries the skill to show; OnOpen casts the incoming parameter to this type and reads
    /// SkillInfo without a null check.
    /// </summary>
    public class Parameter : Popup.PopupParameter
    {
        public KingSkillInfo SkillInfo;
    }

    [SerializeField] private UILabel _labelName;
    [SerializeField] private UILabel _labelDesc;
    [SerializeField] private UITexture _textureIcon;
    [SerializeField] private UITable _table;
    [SerializeField] private UIScrollView _scrollView;
    [SerializeField] private UIButton _buttonUse;
    [SerializeField] private UIButton _buttonSearch;
    [SerializeField] private KingSkillDetailItem _kingSkillDetailItemTemplate;
    [SerializeField] private GameObject _rootForSearchMode;
    [SerializeField] private GameObject _rootForNormalMode;
    [SerializeField] private UILabel _remainCdForSearchMode;
    [SerializeField] private UILabel _remianCdForNormalMode;
    [SerializeField] private UIInput _inputUserName;

    private KingSkillInfo _kingSkillInfo;
    /// <summary>
    /// True only when every requirement row built by UpdateDetails passed; it gates both the use
    /// and the search button.
    /// </summary>
    private bool _meetCondition = false;
    /// <summary>
    /// Set by UpdateDetails only while a cooldown remains, so OnSecondTick does no lookups when the
    /// skill is ready.
    /// </summary>
    private bool _needUpdateCd = false;
    /// <summary>
    /// Defers the rebuild of the detail rows to the next Update, so several UpdateUI calls in one
    /// frame cause a single rebuild.
    /// </summary>
    private bool _detailsDirty = false;
    /// <summary>
    /// Last accepted input text, restored when a new edit goes over the byte limit in
    /// OnTextChanged.
    /// </summary>
    private string _previousMessage = string.Empty;
    private List<KingSkillDetailItem> _allKingSkillDetailItem = new List<KingSkillDetailItem>();

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
        KingSkillInfoPopup.Parameter param = orgParam as KingSkillInfoPopup.Parameter;
        _kingSkillInfo = param.SkillInfo;

        // The template stays hidden and is only cloned, so it never appears as a row of its own.
        _kingSkillDetailItemTemplate.gameObject.SetActive(false);
        UpdateUI();
        if (Oscillator.IsAvailable)
        {
            // Every subscription here must be matched by the removal in OnClose, or the tick keeps
            // calling into a closed popup.
            Oscillator.Instance.secondEvent += OnSecondTick;
        }
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= OnSecondTick;
        }
    }

    protected void OnSecondTick(int delta)
    {
        if (!_needUpdateCd)
        {
            return;
        }
        DB.HallOfKingData hok_data = DB.DBManager.inst.DB_HallOfKing.Get(PlayerData.inst.userData.world_id);
        if (hok_data == null)
        {
            return;
        }
        // A remain of 0 still updates the label; only a negative value means the cooldown is over
        // and triggers a full refresh, which also clears _needUpdateCd through UpdateDetails.
        long remain = hok_data.GetLeftSkillCdTime(_kingSkillInfo.internalId);
        if (remain >= 0)
        {
            _remainCdForSearchMode.text = _remianCdForNormalMode.text = ScriptLocalization.Get("throne_king_skill_cooldown", true) + Utils.FormatTime((int)remain);
        }
        else
        {
            UpdateUI();
        }
    }

    protected void UpdateUI()
    {
        DB.HallOfKingData hok_data = DB.DBManager.inst.DB_HallOfKing.Get(PlayerData.inst.userData.world_id);
        if (hok_data == null)
        {
            D.error("can not find hall of king data.");
            return;
        }
        _labelName.text = _kingSkillInfo.Loc_Name;

        Dictionary<string, string> para;
        // Placeholder {1} is the skill's current strength, which drops with each use: with
        // SkillParam1 = 50, SkillParam2 = 10 and 2 uses it becomes 50 - 20 = 30. The same formula
        // is used in KingSkillItem.
        int used = hok_data.GetSkillUsedTimes(_kingSkillInfo.internalId);
        para = new Dictionary<string, string>{{"0", _kingSkillInfo.Cost.ToString()}
                                         , {"1", ((int)(_kingSkillInfo.SkillParam1 - _kingSkillInfo.SkillParam2 * used)).ToString()}
                                         , {"2", _kingSkillInfo.MaxUse.ToString()}};

        _labelDesc.text = ScriptLocalization.GetWithPara(_kingSkillInfo.Loc_Desc, para);
        BuilderFactory.Instance.HandyBuild(_textureIcon, _kingSkillInfo.ImagePath, null);
        _detailsDirty = true;
        // Both buttons stay disabled until UpdateDetails has checked the requirements. If the hall
        // of king data is missing, that check returns early and the buttons stay off.
        _buttonUse.isEnabled = _buttonSearch.isEnabled = false;
        // The find_target skill shows the name input and search button; every other type shows the
        // plain use button.
        if (_kingSkillInfo.SkillType == "find_target")
        {
            _rootForSearchMode.SetActive(true);
            _rootForNormalMode.SetActive(false);
        }
        else
        {
            _rootForSearchMode.SetActive(false);
            _rootForNormalMode.SetActive(true);
        }
    }

    protected void UpdateDetails()
    {
        DB.HallOfKingData hok_data = DB.DBManager.inst.DB_HallOfKing.Get(PlayerData.inst.userData.world_id);
        if (hok_data == null)
        {
            D.error("can not find hall of king data.");
            return;
        }
        DB.WonderData wonder_data = DB.DBManager.inst.DB_Wonder.Get(PlayerData.inst.userData.world_id);
        if (wonder_data == null)
        {
            D.error("can not find wonder data.");
            return;
        }

        // DestroyImmediate is used so the old rows are gone before the table repositions in this
        // same frame. Unity's deferred Destroy would leave them as children until the end of the
        // frame.
        DestoryAllKingSkillDetailItem();
        long remain = hok_data.GetLeftSkillCdTime(_kingSkillInfo.internalId);

        int used = hok_data.GetSkillUsedTimes(_kingSkillInfo.internalId);
        _meetCondition = true;
        // Each failed check sets _meetCondition to false and wraps its value in [ff0000]...[-]
        // NGUI colour markup. The cost row appears only when the skill has a cost, and it fails
        // when the cost is above the kingdom's coins.
        if (_kingSkillInfo.Cost > 0)
        {
            string li_1_msg = ScriptLocalization.Get("throne_king_skill_currency_needed", true);
            if (_kingSkillInfo.Cost > hok_data.KingdomCoin)
            {
                _meetCondition = false;
                li_1_msg += string.Format("[ff0000]{0}[-]", _kingSkillInfo.Cost);
            }
            else
            {
                li_1_msg += string.Format("{0}", _kingSkillInfo.Cost);
            }

            KingSkillDetailItem li_1 = CreateKingSkillDetailItem();
            li_1.SetContext(li_1_msg);
        }
        // The row always shows the full configured cooldown, not the time left, and turns red
        // while any cooldown remains.
        if (_kingSkillInfo.CD > 0)
        {
            string li_2_msg = ScriptLocalization.Get("throne_king_skill_cooldown", true);
            if (remain > 0)
            {
                _meetCondition = false;
                li_2_msg += string.Format("[ff0000]{0}[-]", Utils.FormatTime((int)_kingSkillInfo.CD));
            }
            else
            {
                li_2_msg += string.Format("{0}", Utils.FormatTime((int)_kingSkillInfo.CD));
            }

            KingSkillDetailItem li_2 = CreateKingSkillDetailItem();
            li_2.SetContext(li_2_msg);
        }
        {
            string li_3_msg = ScriptLocalization.Get("throne_king_skill_times_remaining", true);
            // Uses left, shown as current/max. For example, MaxUse 3 with 3 uses gives "0/3" in
            // red and blocks the skill.
            int current = _kingSkillInfo.MaxUse - used;
            if (current <= 0)
            {
                _meetCondition = false;
                li_3_msg += string.Format("[ff0000]{0}/{1}[-]", current, _kingSkillInfo.MaxUse);
            }
            else
            {
                li_3_msg += string.Format("{0}/{1}", current, _kingSkillInfo.MaxUse);
            }

            KingSkillDetailItem li_3 = CreateKingSkillDetailItem();
            li_3.SetContext(li_3_msg);
        }
        {
            string li_4_msg = ScriptLocalization.Get("throne_kings_chamber_skill_requirements", true);
            // The required title is always the name of wonder title "1". The row passes only when
            // the player's uid is the wonder's KING_UID.
            WonderTitleInfo wonder_title = ConfigManager.inst.DB_WonderTitle.Get("1");
            string req_king_title = wonder_title.Name;
            if (PlayerData.inst.uid != wonder_data.KING_UID)
            {
                _meetCondition = false;
                li_4_msg += string.Format("[ff0000]{0}[-]", req_king_title);
            }
            else
            {
                li_4_msg += string.Format("{0}", req_king_title);
            }

            KingSkillDetailItem li_4 = CreateKingSkillDetailItem();
            li_4.SetContext(li_4_msg);
        }

        _buttonUse.isEnabled = _buttonSearch.isEnabled = _meetCondition;
        // The countdown label is shown only while the cooldown is running. From then on
        // OnSecondTick keeps its text current.
        _remainCdForSearchMode.gameObject.SetActive(remain > 0);
        _remianCdForNormalMode.gameObject.SetActive(remain > 0);
        _needUpdateCd = false;
        if (remain > 0)
        {
            _needUpdateCd = true;
            _remainCdForSearchMode.text = _remianCdForNormalMode.text = ScriptLocalization.Get("throne_king_skill_cooldown", true) + Utils.FormatTime((int)remain);
        }
        _table.repositionNow = true;
        _table.Reposition();
        // Movement is briefly set to unrestricted and the momentum cleared around ResetPosition,
        // so the list snaps back to the top with the new rows and does not keep drifting.
        _scrollView.movement = UIScrollView.Movement.Unrestricted;
        _scrollView.ResetPosition();
        _scrollView.currentMomentum = Vector3.zero;
        _scrollView.movement = UIScrollView.Movement.Vertical;
    }

    protected void DestoryAllKingSkillDetailItem()
    {
        foreach (var each in _allKingSkillDetailItem)
        {
            DestroyImmediate(each.gameObject);
        }
        _allKingSkillDetailItem.Clear();
    }

    protected KingSkillDetailItem CreateKingSkillDetailItem()
    {
        // Clones the inactive template, activates it and parents it under the table. localScale is
        // reset because SetParent keeps the world scale by default. Each clone is recorded so
        // DestoryAllKingSkillDetailItem can remove it later.
        GameObject item = GameObject.Instantiate(_kingSkillDetailItemTemplate.gameObject) as GameObject;
        item.SetActive(true);
        item.transform.SetParent(_table.transform);
        item.transform.localScale = Vector3.one;
        KingSkillDetailItem item_script = item.GetComponent<KingSkillDetailItem>();
        _allKingSkillDetailItem.Add(item_script);
        return item_script;
    }

    protected void Update()
    {
        // The flag is cleared before the rebuild, so a rebuild that returns early on missing data
        // is not retried every frame.
        if (_detailsDirty)
        {
            _detailsDirty = false;
            UpdateDetails();
        }
    }

    public void OnButtonCloseClicked()
    {
        UIManager.inst.ClosePopup(ID);
    }

    public void OnTextChanged()
    {
        // Newlines are stripped and the name is capped at 16 UTF-8 bytes by reverting to the
        // previous value. Search is allowed from 3 to 16 bytes: "ab" (2 bytes) is too short, one
        // CJK character (3 bytes) is enough, and six CJK characters (18 bytes) are rejected.
        string newMessage = _inputUserName.value;
        newMessage = newMessage.Replace("\n", string.Empty);
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(newMessage);

        if (bytes.Length > 16)
        {
            newMessage = _previousMessage;
        }
        _previousMessage = newMessage;
        _inputUserName.value = newMessage;

        int byteLength = System.Text.Encoding.UTF8.GetBytes(newMessage).Length;
        bool valid = true;
        valid &= byteLength >= 3;
        valid &= byteLength <= 16;

        // Even a valid name enables search only when the skill's requirements from UpdateDetails
        // are also met.
        _buttonSearch.isEnabled = valid && _meetCondition;
    }

    public void OnButtonUseClicked()
    {
        // These skill types need no target. The popup closes first, then the cast request is sent
        // with only the skill id.
        if (_kingSkillInfo.SkillType == "after_war_training" || _kingSkillInfo.SkillType == "get_gold")
        {
            UIManager.inst.ClosePopup(this.ID);
            Hashtable postData = new Hashtable();
            postData.Add("skill_id", _kingSkillInfo.internalId);
            RequestManager.inst.SendRequest("king:castKingSkill", postData);
        }
        else if (_kingSkillInfo.SkillType == "force_teleport" || _kingSkillInfo.SkillType == "send_troop_forbidden")
        {
            // These skill types need a target picked elsewhere, so every dialog and popup is
            // closed before HallOfKingdomUtils takes over.
            UIManager.inst.CloseDlg();
            UIManager.inst.CloseAllPopup();
            HallOfKingdomUtils.CastKingSkill(_kingSkillInfo);
        }
        else if (_kingSkillInfo.SkillType == "find_target")
        {
            // The typed name goes to the server under params.target_name. A successful reply is
            // expected to hold the kingdom k and the map position x, y.
            string username = _inputUserName.value;
            Hashtable postData = new Hashtable();
            postData.Add("skill_id", _kingSkillInfo.internalId);
            postData.Add("params", new Hashtable { { "target_name", username } });
            RequestManager.inst.SendRequest("king:castKingSkill", postData, (bool result, object data) =>
            {
                if (result)
                {
                    Hashtable hashTable = data as Hashtable;
                    if (hashTable != null && hashTable.ContainsKey("k") && hashTable.ContainsKey("x") && hashTable.ContainsKey("y"))
                    {
                        long kingdomID;
                        long x;
                        long y;
                        // TryParse leaves 0 in any value it cannot parse, so a malformed reply
                        // points at coordinate 0 instead of throwing.
                        long.TryParse(hashTable["k"].ToString(), out kingdomID);
                        long.TryParse(hashTable["x"].ToString(), out x);
                        long.TryParse(hashTable["y"].ToString(), out y);
                        Coordinate coordinate = new Coordinate(kingdomID, x, y);
                        // Outside PVP mode, the switch to PVP mode happens behind the cloud cover,
                        // and the target is left in PendingGotoRequest for the map to use. Already
                        // in PVP mode, the map jumps to it directly.
                        if (GameEngine.Instance.CurrentGameMode != GameEngine.GameMode.PVPMode)
                        {
                            UIManager.inst.Cloud.CoverCloud(delegate()
                            {
                                GameEngine.Instance.CurrentGameMode = GameEngine.GameMode.PVPMode;
                                PVPMap.PendingGotoRequest = coordinate;
                            });
                        }
                        else
                        {
                            PVPSystem.Instance.Map.GotoLocation(coordinate);
                        }

                        // The UI is closed only when the reply held a coordinate. A failed search
                        // leaves the popup open.
                        UIManager.inst.CloseDlg();
                        UIManager.inst.CloseAllPopup();
                    }
                }
            }
            , true);
        }
    }
}
