/*
 * Shows one rally's details: its target, leader, member and troop counts and progress. It also
 * shows the buttons the player may use on it, which are reinforce, disband or call back. SetData
 * stores the rally, draws everything and subscribes to a once-a-second tick and to rally and march
 * data changes. Those callbacks reset or refresh the data and redraw. The handlers are removed by
 * Clear, or by the first callback that runs after the object is destroyed. Disbanding and
 * recalling a mega rally go through a confirmation popup before the march system is called.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using I2.Loc;
using DB;
using UI;

public class AllianceRallyInfo : UnityEngine.MonoBehaviour
{
    public AllianceWar_TargetSlot slot;

    public UILabel leaderLabel;
    public UILabel leaderName;

    public UILabel numberLabel;
    public UILabel number;

    public UILabel troopsLabel;
    public UILabel troopsCount;

    public UILabel superRallyDesc;

    public UIButton reinforceBt;

    public UIButton disband;
    public UIButton callbackBt;
    private long rally_id;

    public UIProgressBar progressBar;
    public UILabel progresslabel;

    public UISprite attakBg;
    public UISprite defenseBg;

    public void SetRally(long rally_id)
    {
    }

    #region properties

    private RallyInfoData Data { get; set; }

    #endregion properties

    /// <summary>
    /// Must run before any handler fires; each call adds another subscription of the three
    /// handlers.
    /// </summary>
    public void SetData(RallyInfoData data)
    {
        Data = data;
        RefreshFromData();
        AddEventHandler();
    }

    /// <summary>
    /// Set in OnDestroy and checked by every event handler, which then unsubscribes instead of
    /// touching destroyed widgets.
    /// </summary>
    bool IsDestroy { get; set; }

    void OnDestroy()
    {
        IsDestroy = true;
    }

    void RefreshFromData()
    {
        // Action buttons start hidden and are shown again below only where the rally's state
        // allows.
        NGUITools.SetActive(reinforceBt.gameObject, false);
        NGUITools.SetActive(disband.gameObject, false);
        NGUITools.SetActive(callbackBt.gameObject, false);
        // Knight rallies draw the slot from their target: a fortress by ID, a temple by location,
        // otherwise the target city, or an empty slot when there is none.
        if (Data.Type == RallyInfoData.RallyDataType.Knight)
        {
            KnightRallyInfoData knightRallyData = Data as KnightRallyInfoData;
            if (knightRallyData != null)
            {
                if (knightRallyData.BuildData != null)
                {
                    switch (knightRallyData.BuildData.Type)
                    {
                        case RallyBuildingData.DataType.Fortress:
                            slot.SetFortress(knightRallyData.BuildData.ID);
                            break;

                        case RallyBuildingData.DataType.Temple:
                            slot.TempSetTemple(knightRallyData.BuildData.Location);
                            break;

                        default:
                            break;
                    }
                }
                else
                {
                    if (knightRallyData.TargetCityID > 0)
                    {
                        slot.SetCity(knightRallyData.TargetCityID);
                    }
                    else
                    {
                        slot.SetEmpty();
                    }
                }
            }
            else
            {
                slot.SetEmpty();
            }
        }
        else
        {
            // Other rallies set the slot up by rally ID with a vertical offset chosen by target
            // kind. An existing world boss gives -75, a missing boss 65 and a RAB boss rally 0. A
            // wonder gives 65, a wonder tower -70, a known city 20 and anything else 0.
            DB.RallyData rallyData = DBManager.inst.DB_Rally.Get(Data.DataID);
            float yOffset = 0;
            if (rallyData != null)
            {
                if (rallyData.bossId != 0)
                {
                    if (rallyData.type == DB.RallyData.RallyType.TYPE_RALLY_RAB)
                    {
                    }
                    else
                    {
                        var bossData = DBManager.inst.DB_WorldBossDB.Get(rallyData.bossId);
                        if (bossData != null)
                        {
                            yOffset = -75f;
                        }
                        else
                        {
                            yOffset = 65;
                        }
                    }
                }
                else if (WonderUtils.IsWonder(rallyData.location))
                {
                    yOffset = 65;
                }
                else if (WonderUtils.IsWonderTower(rallyData.location))
                {
                    yOffset = -70f;
                }
                else
                {
                    CityData cityData = DBManager.inst.DB_City.Get(rallyData.targetCityId);
                    if (null != cityData)
                    {
                        yOffset = 20;
                    }
                }
                // The AC flag marker is only set when the rally record exists.
                AllianceWarPayload.Instance.SetAcFlag(slot.transform, rallyData.IsAcRally);
            }
            slot.Setup(Data.DataID, yOffset, false);
        }

        // The slot's layer is set after either setup path.
        slot.SetLayer("NGUI");

        NGUITools.SetActive(attakBg.gameObject, false);
        NGUITools.SetActive(defenseBg.gameObject, false);
        NGUITools.SetActive(disband.gameObject, false);
        NGUITools.SetActive(reinforceBt.gameObject, false);
        NGUITools.SetActive(callbackBt.gameObject, false);

        number.text = Data.JoinNum;
        troopsCount.text = Data.TroopsInfo;
        leaderName.text = Data.LeaderName;

        // Defense rallies offer reinforcing until the player has joined. Attack rallies show the
        // mega rally note for SuperPVP, and their leader gets exactly one of disband or call back.
        if (Data.IsDefense)
        {
            NGUITools.SetActive(defenseBg.gameObject, true);
            NGUITools.SetActive(reinforceBt.gameObject, !Data.IsJoined);
        }
        else
        {
            NGUITools.SetActive(superRallyDesc.gameObject, Data.SubType == RallyInfoData.RallyDataSubType.SuperPVP);
            NGUITools.SetActive(attakBg.gameObject, true);
            if (!Data.IsDefense && Data.IsMyRally)
            {
                NGUITools.SetActive(disband.gameObject, !Data.IsCallBack);
                NGUITools.SetActive(callbackBt.gameObject, Data.IsCallBack);
            }
        }
        
        // Only the leader and member captions differ between defense and attack.
        if (Data.IsDefense)
        {
            leaderLabel.text = ScriptLocalization.Get("war_rally_defense_leader_name", true);
            numberLabel.text = ScriptLocalization.Get("war_rally_defense_members_name", true);
            troopsLabel.text = ScriptLocalization.Get("war_rally_troops_name", true);
        }
        else
        {
            leaderLabel.text = ScriptLocalization.Get("war_rally_war_leader_name", true);
            numberLabel.text = ScriptLocalization.Get("war_rally_war_members_name", true);
            troopsLabel.text = ScriptLocalization.Get("war_rally_troops_name", true);
        }

        RefreshProgresssFromData();
    }

    /// <summary>
    /// Runs on every tick, so progress and the disband or call back choice follow Data after each
    /// Data.Refresh without a full redraw.
    /// </summary>
    void RefreshProgresssFromData()
    {
        progressBar.value = Data.ProgressValue;
        progresslabel.text = Data.ProgressContent;
        if (!Data.IsDefense && Data.IsMyRally)
        {
            NGUITools.SetActive(disband.gameObject, !Data.IsCallBack);
            NGUITools.SetActive(callbackBt.gameObject, Data.IsCallBack);
        }
    }
    /// <summary>
    /// A SuperPVP rally asks for confirmation first, and its left button does nothing. Other
    /// rallies are recalled at once.
    /// </summary>
    public void OnCallBackRally()
    {
        if (Data.SubType == RallyInfoData.RallyDataSubType.SuperPVP)
        {
            string descriptionContent = Utils.XLAT("march_mega_rally_cancel_confirm_description");
            UIManager.inst.OpenPopup("DoubleButtonPopup", new DoubleButtonPopup.Parameter
            {
                title = ScriptLocalization.Get("id_uppercase_confirm", true),
                description = descriptionContent,
                leftButtonClickEvent = null,
                rightButtonClickEvent = () => { GameEngine.Instance.marchSystem.RecallRally(Data.DataID, OnCallBackRallyHandler); }
            });
        }
        else
        {
            GameEngine.Instance.marchSystem.RecallRally(Data.DataID, OnCallBackRallyHandler);
        }
    }

    /// <summary>
    /// After a recall, the SuperPVP flag is raised on SuperDefendPayload and the current dialog is
    /// closed.
    /// </summary>
    void OnCallBackRallyHandler()
    {
        if (Data.SubType == RallyInfoData.RallyDataSubType.SuperPVP)
        {
            SuperDefendPayload.Instance.IsSuperRally = true;
        }
        UIManager.inst.CloseDlg();
    }

    /// <summary>
    /// Removes the three subscriptions made by SetData.
    /// </summary>
    public void Clear()
    {
        RemoveEventHandler();
    }

    void AddEventHandler()
    {
        Oscillator.Instance.secondEvent += Process;
        DBManager.inst.DB_Rally.onRallyDataChanged += RallyDataChanged;
        DBManager.inst.DB_March.onDataChanged += OnMarchDataChanged;
    }

    /// <summary>
    /// Only changes to this row's rally trigger a reset and a full redraw.
    /// </summary>
    void RallyDataChanged(long rallyId)
    {
        if (IsDestroy)
        {
            RemoveEventHandler();
            return;
        }
        if (rallyId == Data.DataID)
        {
            Data.Reset();
            RefreshFromData();
        }
    }

    /// <summary>
    /// Any march change, whatever its ID, resets and fully redraws this rally.
    /// </summary>
    void OnMarchDataChanged(long marchId)
    {
        if (IsDestroy)
        {
            RemoveEventHandler();
            return;
        }
        Data.Reset();
        RefreshFromData();
    }

    /// <summary>
    /// Once-a-second tick: Data.Refresh runs and only the progress part is redrawn, which is
    /// lighter than the full RefreshFromData used on data changes.
    /// </summary>
    void Process(int time)
    {
        if (IsDestroy)
        {
            RemoveEventHandler();
            return;
        }
        Data.Refresh();
        RefreshProgresssFromData();
    }

    void RemoveEventHandler()
    {
        // The tick source is only touched when it is available; the data events are always
        // unsubscribed.
        if (Oscillator.IsAvailable)
            Oscillator.Instance.secondEvent -= Process;
        DBManager.inst.DB_Rally.onRallyDataChanged -= RallyDataChanged;
        DBManager.inst.DB_March.onDataChanged -= OnMarchDataChanged;
    }

    /// <summary>
    /// Disbanding always asks first, and SuperPVP rallies use the mega rally text. On confirm the
    /// rally is cancelled and the UI goes back to the previous dialog.
    /// </summary>
    public void OnCancelRallyClick()
    {
        string descriptionContent = Utils.XLAT("war_rally_disband_confirmation");
        if (Data.SubType == RallyInfoData.RallyDataSubType.SuperPVP)
        {
            descriptionContent = Utils.XLAT("march_mega_rally_cancel_confirm_description");
        }
        UIManager.inst.OpenPopup("DoubleButtonPopup", new DoubleButtonPopup.Parameter
        {
            title = ScriptLocalization.Get("id_uppercase_confirm", true),
            description = descriptionContent,
            leftButtonClickEvent = null,
            rightButtonClickEvent = () =>
            {
                GameEngine.Instance.marchSystem.CancelRally(Data.DataID);
                UIManager.inst.BackToPreDlg();
            }
        });
    }

    /// <summary>
    /// Unlike the empty slot's join, reinforcing targets the defended player and city with the
    /// rally's DesTroopCount rather than a rally ID.
    /// </summary>
    public void OnReinforceHandler()
    {
        UIManager.inst.OpenDlg("MarchAllocDlg",
        new MarchAllocDlg.Parameter
        {
            marchType = Data.ReinforceMarchType,
            location = Data.ReinforceLocation,
            targetUid = Data.TargetID,
            targetCityId = Data.TargetCityID,
            desTroopCount = Data.DesTroopCount,
        }
                           , true, true, true);
    }
}
