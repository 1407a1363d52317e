/*
 * Confirmation dialog for scouting a map coordinate. OnShow takes the target from its Parameter
 * and looks up the tile. It fills in the name, kingdom, coordinates, food cost and march time,
 * then subscribes to the per-second Oscillator event, which OnHide unsubscribes. Each tick
 * refreshes the last-scout label while the tile's cached report is recent, and otherwise re-runs
 * the layout, which hides the report section. The report button shows the cached mail, or fetches
 * it first with a mail:getMail request. The scout button starts the march when the player has
 * enough food.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using DB;
using UI;

public class ScoutConfirmDlg : UI.Dialog
{
    private TileData _tileData;

    private Parameter _param;

    [SerializeField]
    private Panel panel;

    private Dictionary<string, string> _lastScoutTimeParam = new Dictionary<string, string>();

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);

        // Without a Parameter or a tile at the target, the dialog stays unfilled and no per-second
        // handler is added.
        _param = orgParam as Parameter;
        if (_param == null)
        {
            return;
        }

        TileData tile = _param.mapData.GetReferenceAt(_param.targetLocation);
        if (tile == null)
        {
            return;
        }

        _tileData = tile;

        panel.title.text = Utils.XLAT("march_uppercase_scout_title");

        // The alliance info is only used for player-owned tiles, to prefix the alliance acronym.
        var info = DBManager.inst.DB_Alliance.Get(tile.AllianceID);
        if (tile.FortressData != null)
        {
            // A fortress with a custom name shows that name; otherwise the building config's
            // localized name is used.
            var data = ConfigManager.inst.DB_AllianceBuildings.Get(tile.FortressData.ConfigId);
            var fortress = tile.FortressData;
            if (fortress != null && !string.IsNullOrEmpty(fortress.Name))
            {
                panel.targetName.text = fortress.Name;
            }
            else
            {
                panel.targetName.text = data.LocalName;
            }
        }
        else if (tile.TileType == TileType.AllianceTemple)
        {
            panel.targetName.text = Utils.XLAT("alliance_altar_name");
        }
        else if (tile.UserData != null)
        {
            if (tile.UserData != null)
            {
                if (info != null)
                {
                    // Shown as "[acronym]name", for example "[ABC]Name".
                    panel.targetName.text = string.Format("[{0}]{1}", info.allianceAcronym, tile.UserData.userName);
                }
                else
                {
                    panel.targetName.text = tile.UserData.userName;
                }
            }
        }
        else
        {
            panel.targetName.text = string.Empty;
        }

        // Pit-world kingdoms show a localized name instead of a number.
        if (MapUtils.IsPitWorld(_param.targetLocation.K))
        {
            panel.targetCoordinateK.text = Utils.XLAT("id_fire_kingdom");
        }
        else
        {
            panel.targetCoordinateK.text = _param.targetLocation.K.ToString();
        }

        panel.targetCoordinateX.text = _param.targetLocation.X.ToString();
        panel.targetCoordinateY.text = _param.targetLocation.Y.ToString();
        // The cost shown is the same value OnScoutButtonClick compares with the player's food.
        panel.cost.text = CalcScoutSilver().ToString();

        // The march time is measured from the player's city to the target.
        panel.time.text = Utils.FormatTime((long)MarchData.CalcScoutTime(PlayerData.inst.CityData.Location, _param.targetLocation), false, false, true);

        // Subscribing and then calling OnSecondEvent once fills the last-scout label at once
        // instead of a second later; UpdateScoutInfo then sets the final layout.
        AddEventHandler();
        OnSecondEvent(0);
        UpdateScoutInfo();
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);

        RemoveEventHandler();
    }

    /// <summary>
    /// Shows the report section only for city tiles whose cached report is still recent. The frame
    /// height becomes half the dialog's measured height plus 300 with the section, or 30 without
    /// it. The content node moves up by half of that, 150 or 15 under integer division. The bounds
    /// are measured before the section is toggled.
    /// </summary>
    private void UpdateScoutInfo()
    {
        if (_tileData == null)
        {
            return;
        }

        Bounds dialogBounds = NGUIMath.CalculateRelativeWidgetBounds(transform);

        int height = 0;
        if (_tileData.TileType == TileType.City)
        {
            if (_tileData.ScoutData == null || !_tileData.ScoutData.HasAvailableScoutReport)
            {
                NGUITools.SetActive(panel.scoutInfoNode, false);
            }
            else
            {
                NGUITools.SetActive(panel.scoutInfoNode, true);
            }
        }
        else
        {
            NGUITools.SetActive(panel.scoutInfoNode, false);
        }

        height = panel.scoutInfoNode.activeInHierarchy ? 300 : 30;

        panel.panelFrame.height = (int)(dialogBounds.size.y / 2) + height;

        panel.scoutContentNode.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + height / 2, transform.localPosition.z);
    }

    /// <summary>
    /// Runs every second. While the report is recent, the label shows the time elapsed since the
    /// scout through the "0" placeholder; once the report expires, UpdateScoutInfo runs and hides
    /// the report section.
    /// </summary>
    private void UpdateLastScoutTime()
    {
        if (_tileData == null)
        {
            return;
        }

        if (_tileData.ScoutData != null && _tileData.ScoutData.HasAvailableScoutReport)
        {
            _lastScoutTimeParam.Clear();
            _lastScoutTimeParam.Add("0", Utils.FormatTime(NetServerTime.inst.ServerTimestamp - _tileData.ScoutData.ScoutTime, false, false, true));
            panel.latestScoutTime.text = ScriptLocalization.GetWithPara("scout_most_recent_report_time", _lastScoutTimeParam, true);
        }
        else
        {
            UpdateScoutInfo();
        }
    }

    /// <summary>
    /// Requires ScoutData with mail data already cached, which both callers in
    /// OnScoutReportButtonClick ensure. The entry is marked shared and counts as read if the mail
    /// said so or it was opened here before. After the popup opens with the mail's "data" table,
    /// the entry is flagged read both in the cache and in the player's mail store.
    /// </summary>
    private void ShowScoutReport()
    {
        if (_tileData == null)
        {
            return;
        }

        var mail = new AbstractMailEntry();
        mail.ApplyData(_tileData.ScoutData.MailData);
        mail.isShared = true;
        if (!mail.isRead)
        {
            mail.isRead = _tileData.ScoutData.IsMailRead;
        }

        UIManager.inst.OpenPopup("ScoutReportPopup", new ScoutReportPopup.Parameter
        {
            hashtable = _tileData.ScoutData.MailData["data"] as Hashtable,
            mail = mail
        });
        _tileData.ScoutData.IsMailRead = true;
        PlayerData.inst.mail.MarkMailAsRead((int)mail.category, new List<AbstractMailEntry>() { mail }, true);
    }

    private void OnSecondEvent(int time)
    {
        UpdateLastScoutTime();
    }

    private void AddEventHandler()
    {
        Oscillator.Instance.secondEvent += OnSecondEvent;
    }

    private void RemoveEventHandler()
    {
        Oscillator.Instance.secondEvent -= OnSecondEvent;
    }

    public void OnCloseButtonClick()
    {
        UIManager.inst.CloseDlg();
    }

    /// <summary>
    /// The food resource is compared with the cost; with too little food an error popup opens
    /// instead of a march. The dialog closes in both cases.
    /// </summary>
    public void OnScoutButtonClick()
    {
        if (PlayerData.inst.playerCityData.resources.GetCurrentResource(CityResourceInfo.ResourceType.FOOD) < CalcScoutSilver())
        {
            UIManager.inst.OpenPopup("SingleButtonPopup", new SingleButtonPopup.Parameter()
            {
                title = Utils.XLAT("exception_title"),
                description = Utils.XLAT("scout_not_enough_food_description"),
                buttonClickEvent = null
            });
        }
        else
        {
            GameEngine.Instance.marchSystem.StartScout(_param.targetLocation);
        }

        UIManager.inst.CloseDlg();
    }

    /// <summary>
    /// Nothing happens unless the tile's report is still recent. Cached mail is shown at once;
    /// otherwise the mail is fetched by MailId and cached before it is shown, so a second click
    /// sends no request.
    /// </summary>
    public void OnScoutReportButtonClick()
    {
        if (_tileData == null)
        {
            return;
        }

        if (_tileData.ScoutData != null && _tileData.ScoutData.HasAvailableScoutReport)
        {
            if (_tileData.ScoutData.MailData != null && _tileData.ScoutData.MailData.Count > 0)
            {
                ShowScoutReport();
            }
            else
            {
                Hashtable msg = new Hashtable();
                msg.Add(ScoutCacheData.Params.MAIL_ID, _tileData.ScoutData.MailId);
                MessageHub.inst.GetPortByAction("mail:getMail").SendRequest(msg, (ret, orgData) =>
                    {
                        if (ret)
                        {
                            if (orgData != null)
                            {
                                Hashtable res = orgData as Hashtable;

                                if (res != null && res.ContainsKey(ScoutCacheData.Params.MAIL))
                                {
                                    Hashtable mailData = res[ScoutCacheData.Params.MAIL] as Hashtable;

                                    // A deleted flag with value 1 only shows a toast; a missing or
                                    // unparsable flag counts as not deleted.
                                    if (mailData != null && mailData.ContainsKey("deleted"))
                                    {
                                        int deleted = 0;
                                        int.TryParse(mailData["deleted"].ToString(), out deleted);
                                        if (deleted == 1)
                                        {
                                            UIManager.inst.toast.Show(Utils.XLAT("toast_battle_report_share_deleted"));
                                        }
                                        else
                                        {
                                            _tileData.ScoutData.SetMailData(res);
                                            ShowScoutReport();
                                        }
                                    }
                                    else
                                    {
                                        _tileData.ScoutData.SetMailData(res);
                                        ShowScoutReport();
                                    }
                                }
                            }
                        }
                    }, true);
            }
        }
    }

    /// <summary>
    /// Food cost is the stronghold level raised to c2, times c1, plus c3, truncated to int. For
    /// example, level 10 with c2 2, c1 3 and c3 5 gives 10^2 × 3 + 5 = 305.
    /// </summary>
    public int CalcScoutSilver()
    {
        return (int)(Mathf.Pow(PlayerData.inst.playerCityData.buildings.level_stronghold, ConfigManager.inst.DB_GameConfig.GetData("scout_cost_food_c2").Value) * ConfigManager.inst.DB_GameConfig.GetData("scout_cost_food_c1").Value + +ConfigManager.inst.DB_GameConfig.GetData("scout_cost_food_c3").Value);
    }

    #region Internal classes
    /// <summary>
    /// Holds the target coordinate and the map data that holds its tile.
    /// </summary>
    public class Parameter : UI.Dialog.DialogParameter
    {
        public Coordinate targetLocation;
        public DynamicMapData mapData;
    }

    /// <summary>
    /// Widgets wired in the inspector that the dialog writes to.
    /// </summary>
    [System.Serializable]
    protected class Panel
    {
        public UILabel title;
        public UILabel targetName;
        public UILabel targetCoordinateK;
        public UILabel targetCoordinateX;
        public UILabel targetCoordinateY;
        public UILabel cost;
        public UILabel time;
        public GameObject scoutInfoNode;
        public UISprite panelFrame;
        public UILabel latestScoutTime;
        public Transform scoutContentNode;
    }
    #endregion
}
