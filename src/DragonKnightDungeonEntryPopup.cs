/*
 * Runs the entry screen for the timed dungeon. It shows stamina, explored floors, the player's
 * rank, a ranked list and the run's countdown, and it starts or resumes a run. OnShow takes the
 * rank list, own rank and ranking end time from its Parameter. It then subscribes to data, timer
 * and server events, fills the countdown, builds pooled rank rows and paints the rest of the
 * screen; OnHide undoes the subscriptions and returns the rows. Player and dungeon data are always
 * read fresh from record 0 of their tables. Entering sends a server request, sometimes after the
 * floor picker returns a floor, and the success handler closes the popup and switches the game
 * mode.
 */
#region



#endregion

using System.Collections;
using System.Collections.Generic;
using DB;
using I2.Loc;
using UI;
using UnityEngine;

public class DragonKnightDungeonEntryPopup : Popup {
    public GameObject noRankTipsNode;
    public UILabel dungeonSpirit;
    public UILabel dungeonLevel;
    public UILabel dungeonEndTime;
    public UILabel dungeonEnterButtonText;
    public UILabel dungeonYourRank;
    public UIProgressBar spiritProgress;
    public UITexture dungeonPlayerTexture;
    public UITexture dungeonFinishTexture;
    public UILabel dungeonFinishName;
    public UILabel dungeonFinishHint;
    public UIButton dungeonEnterButton;
    //
    public UIScrollView scrollView;
    public UIGrid grid;
    public GameObject itemPrefab;
    public GameObject itemRoot;
    //
    private ArrayList _dungeonRankList;
    private long _myRank;
    private long _rankEndTime;
    /// <summary>
    /// Rows currently taken from _itemPool, keyed by zero-based list index; ClearData empties the
    /// dictionary and the pool together.
    /// </summary>
    private readonly Dictionary<int, DungeonRankItemRenderer> _itemDict = new Dictionary<int, DungeonRankItemRenderer>();
    private readonly GameObjectPool _itemPool = new GameObjectPool();

    public override void OnShow(UIControler.UIParameter orgParam) {
        base.OnShow(orgParam);
        var parameter = orgParam as Parameter;
        if (parameter != null) {
            _dungeonRankList = parameter.dungeonRankList;
            _myRank = parameter.myRank;
            _rankEndTime = parameter.rankEndTime;
        }
        _itemPool.Initialize(itemPrefab, itemRoot);
        AddEventHandler();
        // Fills the countdown at once instead of waiting for the first Oscillator tick; UpdateUI
        // runs after it and repaints the same button label and visibility.
        OnSecondHandler(0);
        ShowDungeonRankingContent();
        UpdateUI();
    }

    public override void OnHide(UIControler.UIParameter orgParam) {
        base.OnHide(orgParam);
        RemoveEventHandler();
        ClearData();
    }
    
    public void OnForbiddenStoreClick() {
        DungeonAncientStoreDialog.Parameter parameter = new DungeonAncientStoreDialog.Parameter();
        parameter.group = "dk_dungeon_shop";
        parameter.currency = "item_dk_dungeon_coin";
        UIManager.inst.OpenDlg("DragonKnight/DungeonAncientStoreDialog", parameter, true, true, true);

        UIManager.inst.ClosePopup(ID, null);
    }

    public void OnCloseBtnPressed() {
        UIManager.inst.ClosePopup(ID, null);
    }

    public void OnViewRewardsBtnPressed() {
        DragonKnightDungeonRewardsPopup.Parameter parameter = new DragonKnightDungeonRewardsPopup.Parameter();
        parameter.rankFinishTime = _rankEndTime;
        UIManager.inst.OpenPopup("DragonKnight/DragonKnightDungeonRewardsPopup", parameter);
    }

    public void OnDungeonEnterBtnPressed() {
        // 判断是地牢里，使用getDungeonInfo，否则使用enterNewDungeon
        DB.DragonKnightData data = DBManager.inst.DB_DragonKnight.GetDragonKnightData(0);
        DB.DragonKnightDungeonData dungeonData = DBManager.inst.DB_DragonKnightDungeon.GetDragonKnightDungeonData(0);
        if (data == null) {
            return;
        }
        
        // The level defaults to 1 for a first run. In the picker branch the callback overwrites it
        // with the chosen floor and sends it later, when the picker's enter button is pressed.
        Hashtable htRequest = new Hashtable();
        htRequest["level"] = 1;
        if (data.IsInDungeon) {
            MessageHub.inst.GetPortByAction("DragonKnight:getDungeonInfo").SendRequest(null, OnEnterDungeon);
        }
        else {
            // MaxDungeonLevel 0 means no floor has been reached yet, so the run starts at floor 1
            // with no picker; otherwise the picker derives its offered starting floors from
            // MaxDungeonLevel.
            if (data.MaxDungeonLevel == 0) {
                MessageHub.inst.GetPortByAction("DragonKnight:enterNewDungeon").SendRequest(htRequest, OnEnterDungeon);  
            }
            else {
                DragonKnightDungeonPickFloorPopup.Parameter pickFloorParameter = new DragonKnightDungeonPickFloorPopup.Parameter();
                pickFloorParameter.currentDungeonLevel = data.MaxDungeonLevel;
                pickFloorParameter.onPickButtonPressed = (pickedDungeonLevel) => {
                    htRequest["level"] = pickedDungeonLevel;
                    MessageHub.inst.GetPortByAction("DragonKnight:enterNewDungeon").SendRequest(htRequest, OnEnterDungeon);  
                };
                UIManager.inst.OpenPopup("DragonKnight/DragonKnightDungeonPickFloorPopup", pickFloorParameter);
            }
        }
    }

    public void OnSpeedupBtnPressed() {
        DB.DragonKnightData data = DBManager.inst.DB_DragonKnight.GetDragonKnightData(0);
        // Speed-up is offered only while the run's end time still lies ahead; the popup is asked
        // for dungeon_cd_speedup items with jobId -1 and with artifact and common speed-ups turned
        // off.
        if (data == null || data.CurrentDungeonEndTime <= NetServerTime.inst.ServerTimestamp) {
            return;
        }
        UIManager.inst.OpenPopup("SpeedUpPopup", new SpeedUpPopUp.Parameter {
                jobId = -1,
                speedupType = ItemBag.ItemType.dungeon_cd_speedup,
                canUseSpeedupArtifact = false,
                canUseCommonSpeedup = false
            });
    }
    
    public void OnDungeonFinishBtnPressed() {
        UIManager.inst.OpenPopup("DragonKnight/DragonKnightDungeonFinishPopup", null);
    }

    /// <summary>
    /// Reply handler shared by getDungeonInfo and enterNewDungeon. On failure nothing changes and
    /// the popup stays open; on success it closes, reads dungeon record 0 after the reply, hands it
    /// to DragonKnightSystem and switches GameEngine to DragonKnight mode.
    /// </summary>
    private void OnEnterDungeon(bool ret, object data) {
        if (ret) {
            OnCloseBtnPressed();
            DB.DragonKnightDungeonData dungeonData =
                DBManager.inst.DB_DragonKnightDungeon.GetDragonKnightDungeonData(0);
            DragonKnightSystem.Instance.SetData(dungeonData);
            GameEngine.Instance.CurrentGameMode = GameEngine.GameMode.DragonKnight;
        }
    }

    /// <summary>
    /// True only while the player is not in a dungeon and the end time is still in the future, e.g.
    /// out of the dungeon with 300 s left. In that state the hint shows and the enter button hides;
    /// with no data it returns false and the enter button stays visible.
    /// </summary>
    private bool IsDungeonReset() {
        DB.DragonKnightData data = DBManager.inst.DB_DragonKnight.GetDragonKnightData(0);
        bool status = false;
        if (data != null) {
            status = !data.IsInDungeon;
            status &= data.CurrentDungeonEndTime > NetServerTime.inst.ServerTimestamp;
        }
        return status;
    }
    
    /// <summary>
    /// Takes a pooled row, parents it under the grid, activates it and fills it; ranking is the
    /// 1-based position passed by ShowDungeonRankingContent.
    /// </summary>
    private DungeonRankItemRenderer CreateItemRenderer(string name, string acronym, string portrait, string icon, long lordTitleId, long level, int ranking) {
        var mGo = _itemPool.AddChild(grid.gameObject);
        mGo.SetActive(true);
        var item = mGo.GetComponent<DungeonRankItemRenderer>();
        item.SetData(name, acronym, portrait, icon, lordTitleId, level, ranking);
        return item;
    }

    /// <summary>
    /// Hides and returns every tracked row to the pool, then clears both collections; with no rows
    /// only the two Clear calls run.
    /// </summary>
    private void ClearData() {
        foreach (var data in _itemDict) {
            var mGo = data.Value.gameObject;
            mGo.SetActive(false);
            _itemPool.Release(mGo);
        }
        _itemDict.Clear();
        _itemPool.Clear();
    }
    
    /// <summary>
    /// Forces an immediate grid layout and resets the scroll position. It then deactivates and
    /// reactivates the scroll view object, so Unity runs its OnDisable and OnEnable callbacks.
    /// </summary>
    private void Reposition() {
        grid.repositionNow = true;
        grid.Reposition();
        scrollView.ResetPosition();
        scrollView.gameObject.SetActive(false);
        scrollView.gameObject.SetActive(true);
    }
    
    private void UpdateUI() {
        DB.DragonKnightData data = DBManager.inst.DB_DragonKnight.GetDragonKnightData(0);
        DB.DragonKnightDungeonData dungeonData = DBManager.inst.DB_DragonKnightDungeon.GetDragonKnightDungeonData(0);
        if (data == null) {
            return;
        }
            
        DragonKnightLevelInfo levelItem = ConfigManager.inst.DB_DragonKnightLevel.GetByLevel(data.Level);
        
        string propertyKey = "prop_dragon_knight_dungeon_stamina_base_value";
        int baseValue = levelItem.dungeonStamina;
        // Max stamina is the level config's dungeonStamina passed through GetFinalData with the
        // base-value property and calc key. Outside a dungeon the bar shows full, e.g. 50/50;
        // inside it shows Spirit, e.g. 20/50.
        int maxValue = data.GetFinalData(propertyKey, baseValue, "calc_dragon_knight_dungeon_stamina");
        long finalMaxValue = maxValue;
        long currentValue = data.IsInDungeon ? data.Spirit : finalMaxValue;
        dungeonSpirit.text = $"{currentValue}/{finalMaxValue}";
        dungeonLevel.text = Utils.XLAT("dragon_knight_floors_explored") + (dungeonData != null ? dungeonData.CurrentLevel : 0).ToString();
        dungeonEnterButtonText.text =
            Utils.XLAT(data.IsInDungeon ? "dragon_knight_uppercase_continue_exploring" : "dragon_knight_uppercase_explore");
        // Rank shows "-" when _myRank is 0 or less. The bar below is set to 1 when both values are
        // 0, which avoids 0/0; otherwise it is current/max, e.g. 20/50 gives 0.4.
        dungeonYourRank.text = Utils.XLAT("leader_board_rank") + (_myRank > 0 ? _myRank.ToString() : "-");

        //
        if (currentValue == finalMaxValue && finalMaxValue == 0)
            spiritProgress.value = 1f;
        else
            spiritProgress.value = currentValue / (float)finalMaxValue;
        //
        long timeDelta = data.CurrentDungeonEndTime - NetServerTime.inst.ServerTimestamp;
        // The countdown's parent node shows only while time remains; OnSecondHandler hides it at
        // expiry, and only UpdateUI shows it again.
        NGUITools.SetActive(dungeonEndTime.transform.parent.gameObject, timeDelta > 0);
        //
        string genderKey = PlayerData.inst.dragonKnightData.Gender == DragonKnightGender.Male
            ? "dk_portrait_male"
            : "dk_portrait_female";
        // Gender comes from PlayerData.inst.dragonKnightData, not from the DB record read above.
        BuilderFactory.Instance.HandyBuild(dungeonPlayerTexture, $"Texture/DragonKnight/Portrait/{genderKey}", null, false, true, string.Empty);
        //
        ItemStaticInfo itemStaticInfo = ConfigManager.inst.DB_Items.GetItem("item_dungeon_finish");
        // When item_dungeon_finish is missing from config, the finish item's name and icon are
        // left untouched.
        if (itemStaticInfo != null) {
            dungeonFinishName.text = Utils.XLAT("dragon_knight_recall_button");
            BuilderFactory.Instance.HandyBuild(dungeonFinishTexture, itemStaticInfo.ImagePath, null, true, false, string.Empty);
        }
        // The hint and the enter button are always set to opposite states from the same
        // IsDungeonReset result.
        NGUITools.SetActive(dungeonFinishHint.gameObject, IsDungeonReset());
        NGUITools.SetActive(dungeonEnterButton.gameObject, !IsDungeonReset());
    }

    /// <summary>
    /// Rebuilds the list from scratch. Each Hashtable entry is read with DatabaseTools.UpdateData
    /// into locals that start as empty strings and 0, and entry i becomes rank i + 1.
    /// </summary>
    private void ShowDungeonRankingContent() {
        ClearData();
        if (_dungeonRankList != null && _dungeonRankList.Count > 0) {
            for (int i = 0; i < _dungeonRankList.Count; i++) {
                var name = string.Empty;
                var acronym = string.Empty;
                var portrait = string.Empty;
                var icon = string.Empty;
                long dungeonLevel = 0;
                long lordTitleId = 0;
                var rankData = _dungeonRankList[i] as Hashtable;
                DB.DatabaseTools.UpdateData(rankData, "name", ref name);
                DB.DatabaseTools.UpdateData(rankData, "acronym", ref acronym);
                DB.DatabaseTools.UpdateData(rankData, "portrait", ref portrait);
                DB.DatabaseTools.UpdateData(rankData, "icon", ref icon);
                DB.DatabaseTools.UpdateData(rankData, "level", ref dungeonLevel);
                DB.DatabaseTools.UpdateData(rankData, "lord_title", ref lordTitleId);
                var rankItemRenderer = CreateItemRenderer(name, acronym, portrait, icon, lordTitleId, dungeonLevel, i + 1);
                _itemDict.Add(i, rankItemRenderer);
            }
            NGUITools.SetActive(noRankTipsNode, false);
        } else {
            NGUITools.SetActive(noRankTipsNode, true);
        }
        Reposition();
    }

    #region events

    void OnDungeonDataUpdated(DB.DragonKnightDungeonData dungeonData) {
        UpdateUI();
    }
    
    /// <summary>
    /// Repaints fully only when the end time is 0 or less. Otherwise the per-second tick keeps the
    /// countdown, button label and hint/enter state current, but stamina and floors are not
    /// repainted from this event.
    /// </summary>
    void OnDragonKnightDataUpdated(DB.DragonKnightData dragonKnightData) {
        if (dragonKnightData.CurrentDungeonEndTime <= 0) {
            UpdateUI();
        }
    }

    /// <summary>
    /// The server's dungeon time-out push triggers a full repaint.
    /// </summary>
    void OnDungeonReset(object data) {
        UpdateUI();
    }
    
    /// <summary>
    /// Runs every second through Oscillator.secondEvent, with the time argument unused, and once
    /// from OnShow. The remaining time is the end time minus server time, formatted by
    /// Utils.FormatTime; at 0 or below the countdown node is hidden.
    /// </summary>
    void OnSecondHandler(int time) {
        DB.DragonKnightData data = DBManager.inst.DB_DragonKnight.GetDragonKnightData(0);
        if (data != null) {
            long currentDungeonEndTime = data.CurrentDungeonEndTime - NetServerTime.inst.ServerTimestamp;
            dungeonEndTime.text = Utils.FormatTime(currentDungeonEndTime, true, false, true);
            if (currentDungeonEndTime <= 0) {
                NGUITools.SetActive(dungeonEndTime.transform.parent.gameObject, currentDungeonEndTime > 0);
            }
            dungeonEnterButtonText.text =
                Utils.XLAT(data != null && data.IsInDungeon
                    ? "dragon_knight_uppercase_continue_exploring"
                    : "dragon_knight_uppercase_explore");
        }
        NGUITools.SetActive(dungeonFinishHint.gameObject, IsDungeonReset());
        NGUITools.SetActive(dungeonEnterButton.gameObject, !IsDungeonReset());
    }

    /// <summary>
    /// Every subscription here is matched in RemoveEventHandler, which OnHide calls, so no handler
    /// keeps running after the popup is hidden.
    /// </summary>
    private void AddEventHandler() {
        Oscillator.Instance.secondEvent += OnSecondHandler;
        DBManager.inst.DB_DragonKnightDungeon.onDataUpdate += OnDungeonDataUpdated;
        DBManager.inst.DB_DragonKnight.onDataUpdate += OnDragonKnightDataUpdated;
        MessageHub.inst.GetPortByAction("dragon_knight_dungeon_time_out").AddEvent(OnDungeonReset);
    }

    private void RemoveEventHandler() {
        if (Oscillator.IsAvailable) {
            Oscillator.Instance.secondEvent -= OnSecondHandler;
        }
        DBManager.inst.DB_DragonKnightDungeon.onDataUpdate -= OnDungeonDataUpdated;
        DBManager.inst.DB_DragonKnight.onDataUpdate -= OnDragonKnightDataUpdated;
        MessageHub.inst.GetPortByAction("dragon_knight_dungeon_time_out").RemoveEvent(OnDungeonReset);
    }

    #endregion

    /// <summary>
    /// Filled by the opener. dungeonRankList holds Hashtables with name, acronym, portrait, icon,
    /// level and lord_title keys, index 0 being rank 1; rankEndTime is a server timestamp forwarded
    /// to the rewards popup.
    /// </summary>
    public class Parameter : PopupParameter {
        public ArrayList dungeonRankList;
        public long myRank;
        public long rankEndTime;
    }
}
