/*
 * Runs the alliance siege event screen. OnCreate caches two panel roots: the parent of the
 * unstarted label and the parent of the able-to-start panel. These are toggled so only one is
 * visible. OnShow subscribes to the once-a-second tick and to activity data updates, runs the tick
 * once, picks a panel and resets the difficulty to the highest that the alliance's top score
 * allows. Each tick rebuilds the countdowns from knightData and server time, refreshes the wave
 * and location labels, and may switch panels. Members with title 4 or higher get the difficulty
 * chooser, and BeginToEngage passes the chosen level to the confirmation popup.
 */
using System.Collections.Generic;
using I2.Loc;
using UI;
using UnityEngine;

public class ActivityFallenKnightDlg : Dialog
{
    public class Params : Dialog.DialogParameter
    {
        public long internalId;
    }
    public GameObject AbleToStartR4;
    public GameObject AbleToStartR123;

    public GameObject AbleToStartPanel;
    public GameObject OnGoingPanel;
    public Icon KnightIcon;
    public UILabel EventUnstartLabel;
    public UILabel EventOverLabel;
    public UILabel UnstartOrOverTimeLabel;
    public UILabel StartedOrGoingTimeLabel;
    public UILabel DifficultyLevelLabel;
    public UILabel R4HintInfoLabel;
    public UILabel FallenKnightWaves;
    public UILabel FallenKnightRemainedWaves;
    public UILabel NextFallenKnightAppearTime;
    public UILabel DifficultyHintInfoLabel;
    public UILabel KnightLocationX;
    public UILabel KnightLocationY;
    public UILabel FallenKnightName;
    public UILabel FallenKnightTroopConut;
    long internalId;
    int currentDifficultyLevel = 1;
    private long alliancePoints; 
    /// <summary>
    /// This is the cap checked by IncreaseDifficultyLevel. Only UpdateCurrentDifficulty refreshes
    /// it, and that runs only for members with title 4 or higher; otherwise it keeps its starting
    /// value of 1.
    /// </summary>
    private int selectableMaxDifficulty = 1;
    private Transform UnStartOrOverParent;
    private Transform StartedOrGoingParent;
    public override void OnCreate(UIControler.UIParameter orgParam)
    {
        base.OnCreate(orgParam);
        // Panels are switched by toggling these two parents, so each group must sit under its own
        // parent in the prefab.
        UnStartOrOverParent = EventUnstartLabel.transform.parent;
        StartedOrGoingParent = AbleToStartPanel.transform.parent;
    }

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        Params data = orgParam as Params;
        if (data != null)
        {
            internalId = data.internalId;
        }
        AddEventHandler();
        // Running the tick once at show fills the timers and labels at once instead of after the
        // first second event.
        ExecuteInSecond(0);
        ShowKnightTexture();
        ShowFirstEntryPanel();
        ShowSelectableMaxDiff();
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
        RemoveEventHandler();
    }

    public void ShowFirstEntryPanel()
    {
        // The start side is used when the siege is active and not yet finished for this player, or
        // when it can be started, and only if the activity is not forbidden. Every other case
        // falls to the unstarted or over panel.
        if (
            (ActivityManager.Intance.knightData.isActivity && !isInvadeFinished())
            ||
            (ActivityManager.Intance.knightData.isActivityAbleToStart))
        {
            if (!ActivityManager.Intance.knightData.isActivityForbidden)
            {
                ShowEventStartPanel();
                return;
            }
        }
        ShowEventUnstartPanel();
    }

    public void ShowEventUnstartPanel()
    {
        UnStartOrOverParent.gameObject.SetActive(true);
        StartedOrGoingParent.gameObject.SetActive(false);
        // The over label appears when the siege is active but finished, or when the activity is
        // forbidden. Otherwise the not-yet-started label appears.
        if ((ActivityManager.Intance.knightData.isActivity&&isInvadeFinished()) || ActivityManager.Intance. knightData.isActivityForbidden)
        {
            EventUnstartLabel.gameObject.SetActive(false);
            EventOverLabel.gameObject.SetActive(true);
        }
        else
        {
            EventUnstartLabel.gameObject.SetActive(true);
            EventOverLabel.gameObject.SetActive(false);
        }

    }

    public void ShowEventStartPanel()
    {
        try
        {
            UnStartOrOverParent.gameObject.SetActive(false);
            StartedOrGoingParent.gameObject.SetActive(true);
            // The ongoing panel needs an active, unfinished siege and alliance membership. A
            // startable siege or a player without an alliance gets the able-to-start panel.
            if (ActivityManager.Intance.knightData.isActivity && !isInvadeFinished() && isJoinedInAlliance())
            {
                ShowOnGoingPanel();
            }
            else
            {
                ShowAbleToStartPanel();
            }
        }
        catch
        {

        }
    }

    public void ShowAbleToStartPanel()
    {
        OnGoingPanel.SetActive(false);
        AbleToStartPanel.SetActive(true);
        // The member entry is looked up by the player's uid. A title of 4 or higher shows the
        // difficulty chooser and refreshes its cap and hint; lower titles see the other object.
        if (PlayerData.inst.allianceData != null &&
           PlayerData.inst.allianceData.members != null &&
           PlayerData.inst.allianceData.members.Get(PlayerData.inst.uid) != null &&
           PlayerData.inst.allianceData.members.Get(PlayerData.inst.uid).title >= 4)
        {
            AbleToStartR4.SetActive(true);
            AbleToStartR123.SetActive(false);
            UpdateCurrentDifficulty();
        }
        else
        {
            AbleToStartR4.SetActive(false);
            AbleToStartR123.SetActive(true);
        }
    }

    public void ShowOnGoingPanel()
    {
        OnGoingPanel.SetActive(true);
        AbleToStartPanel.SetActive(false);
    }

    public void ShowKnightTexture()
    {
        IconData knightIconData = new IconData("Texture/Events/fallen_knight_image_big", new string[] { string.Empty, string.Empty });
        KnightIcon.FeedData(knightIconData);
    }

    public void ShowSelectableMaxDiff()
    {
        // Every show resets the chosen level to the highest one the alliance's top score allows.
        currentDifficultyLevel = GetSelectableMaxDifficulty();
        DifficultyLevelLabel.text = currentDifficultyLevel.ToString();
    }

    public void BeginToEngage()
    {
        UIManager.inst.OpenPopup("Activity/StartConfirmationPopup",
            new ActivityFallenKnightStartPopup.Parameter { difficluty = currentDifficultyLevel});
    }

    public void ViewRewardsBtnPressed()
    {
        UIManager.inst.OpenDlg("Activity/FallenKnightRewardsDetailDlg", null, true, true, true);
    }

    public void GotoFallenKnightDispatchLocation()
    {
        // The dialog is closed first, then the map moves to the tile of the knight's current
        // coordinate (k, x, y).
        UIManager.inst.CloseDlg(null);

        LPTile tile = new LPTile();
        tile.k = ActivityManager.Intance.knightData.curCoordinate.K;
        tile.x = ActivityManager.Intance.knightData.curCoordinate.X;
        tile.y = ActivityManager.Intance.knightData.curCoordinate.Y;

        LinkerHub.Instance.LHGotoTile(tile);
    }
    
    public void OnBattleDetailsBtnClick()
    {
        UIManager.inst.OpenDlg("Alliance/AllianceWarMainDlg", new AllianceWar_MainDlg.Parameter() { selectType = AllianceWar_MainDlg.Parameter.SelectType.knight }, true, true, true);
    }

    public void IncreaseDifficultyLevel()
    {
        // The stop test is equality with the cap, so the level only halts once it reaches
        // selectableMaxDifficulty exactly.
        if (currentDifficultyLevel == selectableMaxDifficulty)
        {
            return;
        }
        else
        {
            currentDifficultyLevel = currentDifficultyLevel + 1;
            DifficultyLevelLabel.text = currentDifficultyLevel.ToString();
        }
    }

    public void DecreaseDifficultyLevel()
    {
        // Decrements, then undoes the step if the level drops below 1, so pressing at level 1
        // leaves it at 1.
        currentDifficultyLevel = currentDifficultyLevel - 1;
        if (currentDifficultyLevel < 1)
        {
            currentDifficultyLevel = currentDifficultyLevel + 1;
        }
        DifficultyLevelLabel.text = currentDifficultyLevel.ToString();
    }

    private bool isInvadeFinished()
    {
        // A finished siege counts only for alliance members, so a player without an alliance never
        // sees it as finished.
        return isJoinedInAlliance() && ActivityManager.Intance.knightData.isFinished;
    }

    private bool isJoinedInAlliance()
    {
        return PlayerData.inst.allianceData != null &&
        PlayerData.inst.allianceData.members != null &&
        PlayerData.inst.allianceData.members.Get(PlayerData.inst.uid) != null;
    }

    /// <summary>
    /// Walks the difficulty list in order and stores the alliance's top score in alliancePoints. On
    /// an exact score match it returns that entry's ID. At the first entry whose requirement
    /// exceeds the score, it returns that ID minus 1. Above every entry it returns the list count.
    /// With requirements 0, 100 and 300 for IDs 1 to 3, a score of 150 gives 2, 100 gives 2 and 500
    /// gives 3. The result is meaningful only if the list is sorted by RequireScore ascending.
    /// </summary>
    private int GetSelectableMaxDifficulty()
    {
        alliancePoints = ActivityManager.Intance.knightData.topScore;
        List<FallenKnightDifficultInfo> difficultyList = ConfigManager.inst.DB_FallenKnightDifficult.GetFallenKnightDifficultList();

        for (int i = 0; i < difficultyList.Count; i++)
        {
            if (alliancePoints == difficultyList[i].RequireScore)
            {
                int difficultyID = 0;
                int.TryParse(difficultyList[i].ID, out difficultyID);
                return (difficultyID);
            }

            if (alliancePoints < difficultyList[i].RequireScore)
            {
                int difficultyID = 0;
                int.TryParse(difficultyList[i].ID, out difficultyID);
                return (difficultyID - 1);
            }
        }

        return difficultyList.Count;
    }
    
    void UpdateCurrentDifficulty()
    {
        // Uses the cap as an index to read the entry after the current top level. If the cap is 2,
        // index 2 is ID 3 needing 300, so the hint shows 2, 3 and 300. When the cap equals the
        // list count, tenpID equals the cap, and the max-level text is shown instead.
        long tempRequiredScore = 0;
        int tenpID;
        List<FallenKnightDifficultInfo> difficultyList = ConfigManager.inst.DB_FallenKnightDifficult.GetFallenKnightDifficultList();
        selectableMaxDifficulty = GetSelectableMaxDifficulty();
        if (selectableMaxDifficulty < difficultyList.Count)
        {
            tempRequiredScore = difficultyList[selectableMaxDifficulty].RequireScore;
            int.TryParse(difficultyList[selectableMaxDifficulty].ID, out tenpID);

        }
        else
        {
            tenpID = selectableMaxDifficulty;
        }


        if (selectableMaxDifficulty < tenpID)
        {
            DifficultyHintInfoLabel.text = string.Format(Utils.XLAT("event_difficulty_description"), selectableMaxDifficulty, (tenpID), (tempRequiredScore));
        }
        else
        {
            DifficultyHintInfoLabel.text = string.Format(Utils.XLAT("event_difficulty_max_description"), (selectableMaxDifficulty));
        }
    }

    private void AddEventHandler()
    {
        Oscillator.Instance.secondEvent += ExecuteInSecond;
        ActivityManager.Intance.onActivityDataUpdate += OnActivityDataUpdate;
    }

    private void RemoveEventHandler()
    {
        // The tick source is checked for availability before unsubscribing from it; the data
        // update handler is removed either way.
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= ExecuteInSecond;
        }
        ActivityManager.Intance.onActivityDataUpdate -= OnActivityDataUpdate;
    }

    private void OnActivityDataUpdate()
    {
        // Any activity data change re-picks the panel so the view follows the server state between
        // ticks.
        ShowFirstEntryPanel();
    }

    private void ExecuteInSecond(int time = 0)
    {
        Dictionary<string, string> timerGap = new Dictionary<string, string>();
        // endTime is the number of seconds until the activity's end, measured against server time.
        var endTime = ActivityManager.Intance.knightData.endTime - NetServerTime.inst.ServerTimestamp;
        int ActivityTail = 12 * 3600;
        // The last 12 hours (43200 s) are a tail period. remainTime is the time left until that
        // tail begins; an endTime of 50000 gives a remainTime of 6800.
        long remainTime = endTime-ActivityTail;
        if ((ActivityManager.Intance.knightData.isActivity && !isInvadeFinished()) ||
            (ActivityManager.Intance.knightData.isActivityAbleToStart))
        {
            if (!ActivityManager.Intance.knightData.isActivityForbidden)
            {
                if (endTime > 0)
                {
                    // While a member's siege is running, the timer counts down to activityTime
                    // plus the total invade time instead of to the activity's end.
                    if (ActivityManager.Intance.knightData.isActivity && isJoinedInAlliance())
                    {
                        endTime = ActivityManager.Intance.knightData.activityTime + ActivityManager.Intance.knightData.GetFallenKnightTotalInvadeTime() - NetServerTime.inst.ServerTimestamp;
                        timerGap.Add("0", Utils.FormatTime(endTime, true, false, true));
                        StartedOrGoingTimeLabel.text = ScriptLocalization.GetWithPara("event_fallen_knight_siege_timer", timerGap, true);
                    }
                    else
                    {
                        // remainTime is clamped to 0 so the countdown never shows a negative value
                        // during the tail.
                        timerGap.Add("1", Utils.FormatTime(remainTime >= 0 ? remainTime : 0, true, false, true));
                        StartedOrGoingTimeLabel.text = ScriptLocalization.GetWithPara("event_finishes_num", timerGap, true);
                    }
                }
                // Panel switches come after the timer text, so the label is already set when the
                // view changes.
                if (ActivityManager.Intance.knightData.isActivity && isInvadeFinished())
                {
                    ShowEventUnstartPanel();
                    return;
                }

                // A startable siege that has not begun keeps the start side in place and skips the
                // info labels.
                if (ActivityManager.Intance.knightData.isActivityAbleToStart && !ActivityManager.Intance.knightData.isActivity)
                {
                    ShowEventStartPanel();
                    return;
                }

                //Info terms avaliable
                int currentWave = ActivityManager.Intance.knightData.GetFallenKnightCurrentWaves();
                // The wave and location labels are only reached while the siege is active and
                // unfinished. The current wave also selects the knight's displayed name.
                FallenKnightWaves.text = string.Format(Utils.XLAT("event_fallen_knight_wave_number"), currentWave);
                NextFallenKnightAppearTime.text = string.Format(Utils.XLAT("event_fallen_knight_next_wave_timer"), ActivityManager.Intance.knightData.GetNextWaveAppearTime());
                FallenKnightRemainedWaves.text = "x" + ActivityManager.Intance.knightData.GetFallenKnightRemainedWaves().ToString();
                KnightLocationX.text = ActivityManager.Intance.knightData.curCoordinate.X.ToString();
                KnightLocationY.text = ActivityManager.Intance.knightData.curCoordinate.Y.ToString();
                FallenKnightName.text = ActivityManager.Intance.knightData.GetCurrentFallenKnightName(currentWave);

                FallenKnightTroopConut.text = "x" + ActivityManager.Intance.knightData.marchCount.ToString();
                return;
            }          
        }

        // This section is reached when the start side does not apply or the activity is forbidden.
        if (ActivityManager.Intance.knightData.isActivityOver)
        {
            // After the activity is over, the countdown updates only while more than 12 hours
            // remain. Within the tail, the label keeps its last text.
            if (endTime > ActivityTail)
            {
                timerGap.Add("1", Utils.FormatTime(remainTime, true, false, true));
                UnstartOrOverTimeLabel.text = ScriptLocalization.GetWithPara("event_finishes_num", timerGap, true);
            }
        }
        else
        {
            // Before the start, this counts down to startTime; once that time has passed, it
            // counts down to endTime.
            endTime = ActivityManager.Intance.knightData.startTime - NetServerTime.inst.ServerTimestamp;
            if (endTime < 0)
            {
                endTime = ActivityManager.Intance.knightData.endTime - NetServerTime.inst.ServerTimestamp;
            }
            timerGap.Add("1", Utils.FormatTime(endTime, true, false, true));
            if (ActivityManager.Intance.knightData.isActivity || ActivityManager.Intance.knightData.isActivityAbleToStart)
            {
                // With 50000 s left, this shows finishes in 6800 s. With 30000 s left, it shows
                // the rewards timer with the full 30000 s.
                if (endTime > ActivityTail)
                {
                    timerGap.Remove("1");
                    timerGap.Add("1", Utils.FormatTime(remainTime, true, false, true));
                    UnstartOrOverTimeLabel.text = ScriptLocalization.GetWithPara("event_finishes_num", timerGap, true);
                }
                else
                {
                    UnstartOrOverTimeLabel.text = ScriptLocalization.GetWithPara("event_rewards_timer", timerGap, true);
                }
            }
            else
            {
                // A passed end, a finished siege or a forbidden activity shows the finishes
                // countdown clamped at 0. Otherwise it shows the time until the start.
                if (endTime < 0 || (ActivityManager.Intance.knightData.isActivity && isInvadeFinished()) || ActivityManager.Intance.knightData.isActivityForbidden)
                {
                    timerGap.Remove("1");
                    timerGap.Add("1", Utils.FormatTime(remainTime >= 0 ? remainTime : 0, true, false, true));
                    UnstartOrOverTimeLabel.text = ScriptLocalization.GetWithPara("event_finishes_num", timerGap, true);
                }
                else
                {
                    UnstartOrOverTimeLabel.text = ScriptLocalization.GetWithPara("event_starts_num", timerGap, true);
                }
            }

            // A forbidden activity forces the unstarted or over panel on every tick.
            if (ActivityManager.Intance.knightData.isActivityForbidden)
            {
                ShowEventUnstartPanel();
            }
        }
    }
}
