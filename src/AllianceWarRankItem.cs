/*
 * Renders one alliance row of an alliance-war ranking list inside a UITable, with a collapsed and
 * an expanded layout. SetData fills the labels from the item data, highlights the player's own
 * alliance and kingdom, and restores the expanded state remembered in a static dictionary shared
 * by all rows. The open and close handlers update that dictionary before toggling the layout, so a
 * row rebuilt for the same war and alliance reopens as it was. The button handlers hand off to
 * AllianceWarPayload for tracing and travel, and to UIManager for the ore popup.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using DB;
using UI;




public class AllianceWarRankItem : MonoBehaviour
{
    [SerializeField]
    private GameObject _rootShowWhenOpened;
    [SerializeField]
    private GameObject _rootShowWhenClosed;
    [SerializeField]
    private GameObject _rootSelfAllianceTag;

    [SerializeField]
    private UILabel _labelRank;
    [SerializeField]
    private UILabel _labelKingdom;
    [SerializeField]
    private UILabel _labelAllianceName;
    [SerializeField]
    private UILabel _labelScore;
    [SerializeField]
    private UILabel _labelLeaderName;
    [SerializeField]
    private UILabel _labelLanguage;
    [SerializeField]
    private UILabel _labelMemberCount;
    [SerializeField]
    private UILabel _labelPower;

    [SerializeField]
    private AllianceSymbol _allianceSymbol;
    [SerializeField]
    private UIButton _buttonTraceMemberLocation;
    [SerializeField]
    private UIButton _buttonGoto;
    [SerializeField]
    private UISprite[] _allSpriteChangeColor;
    [SerializeField]
    private UILabel _labelCurrentOreCount;

    private AllianceWarRankData _allianceWarRankData;
    private AllianceWarRankItemData _allianceWarRankItemData;
    private UITable _container;

    private static Action<bool, Coordinate> bcs;


    /// <summary>
    /// Remembers which rows are expanded across instances and rebuilds; only expanded rows have an
    /// entry, so a missing key means collapsed.
    /// </summary>
    private static Dictionary<string, bool> _openState = new Dictionary<string, bool>();

    /// <summary>
    /// Keys combine the war's start time and the alliance id, e.g. start 500 and alliance 42 give
    /// "500_42", so each war keeps its own open states.
    /// </summary>
    private static string GetOpenStateKey(long startTime, long allianceId)
    {
        return string.Format("{0}_{1}", startTime, allianceId);
    }

    /// <summary>
    /// Any existing entry is removed first so that Add never throws on a duplicate key; an entry is
    /// added back only when opening.
    /// </summary>
    private static void SetOpenState(long startTime, long allianceId, bool openState)
    {
        string key = GetOpenStateKey(startTime, allianceId);
        if (_openState.ContainsKey(key))
        {
            _openState.Remove(key);
        }
        if (openState)
        {
            _openState.Add(key, true);
        }
    }

    /// <summary>
    /// TryGetValue leaves openState false when no entry exists, so unknown rows start collapsed.
    /// </summary>
    private static bool GetOpenState(long startTime, long allianceId)
    {
        string key = GetOpenStateKey(startTime, allianceId);
        bool openState = false;
        _openState.TryGetValue(key, out openState);
        return openState;
    }

    /// <summary>
    /// Must run before any button handler or ToggleOpenState, since they read the stored rank data,
    /// item data and container.
    /// </summary>
    public void SetData(AllianceWarRankData allianceWarRankData, AllianceWarRankItemData allianceWarRankItemData, UITable container)
    {
        _allianceWarRankData = allianceWarRankData;
        _allianceWarRankItemData = allianceWarRankItemData;
        _container = container;


        _labelRank.text = _allianceWarRankItemData.Rank.ToString();
        _labelKingdom.text = string.Format("#{0}", _allianceWarRankItemData.Kingdom);
        _labelAllianceName.text = _allianceWarRankItemData.AllianceName;
        _labelScore.text = _allianceWarRankItemData.Score.ToString();
        _labelLeaderName.text = _allianceWarRankItemData.LeaderName;
        _labelCurrentOreCount.text = Utils.FormatShortThousands(_allianceWarRankItemData.Ore);
        _labelLanguage.text = Language.Instance.GetLanguageName(_allianceWarRankItemData.Language);
        _labelMemberCount.text = string.Format("{0}/{1}", _allianceWarRankItemData.MemberCount, _allianceWarRankItemData.MaxMemberCount);
        _labelPower.text = _allianceWarRankItemData.Power.ToString();

        // Tracing is offered only for other alliances; the row of the player's own alliance hides
        // that button.
        _buttonTraceMemberLocation.gameObject.SetActive(PlayerData.inst.userData.AcAllianceId != _allianceWarRankItemData.AllianceId);
        _allianceSymbol.SetSymbols(_allianceWarRankItemData.AllianceSymbole);
        // Travel is greyed out when the row's kingdom is the one the player is currently in.
        _buttonGoto.isEnabled = (_allianceWarRankItemData.Kingdom != PlayerData.inst.userData.current_world_id);

        Color highlightColor = NGUIText.ParseColor32("FFD664FF", 0);
        
        bool selfKingdom = _allianceWarRankItemData.Kingdom == PlayerData.inst.userData.current_world_id;
        bool selfAlliance = _allianceWarRankItemData.AllianceId == PlayerData.inst.userData.AcAllianceId;
        
        if (selfAlliance) {
            _rootSelfAllianceTag.SetActive(true);
            _labelAllianceName.color = highlightColor;
        } else {
            _rootSelfAllianceTag.SetActive(false);
        }

        if (selfKingdom) {
            foreach (var item in _allSpriteChangeColor) {
                item.color = highlightColor;
            }
        }

        // Applies the remembered state last, which also repositions the container after the labels
        // are filled.
        ToggleOpenState(GetOpenState(_allianceWarRankData.StartTime, _allianceWarRankItemData.AllianceId));
    }

    /// <summary>
    /// Unlike the isEnabled check in SetData, this shows or hides the goto button entirely.
    /// </summary>
    public void SetGotoButtonEnabled(bool enabled)
    {
        _buttonGoto.gameObject.SetActive(enabled);
    }

    public void OnOpenButtonClicked()
    {
        SetOpenState(_allianceWarRankData.StartTime, _allianceWarRankItemData.AllianceId, true);
        ToggleOpenState(true);
    }

    public void OnCloseButtonClicked()
    {
        SetOpenState(_allianceWarRankData.StartTime, _allianceWarRankItemData.AllianceId, false);
        ToggleOpenState(false);
    }

    public void OnTraceMemberPositionClicked()
    {
        Debug.Log("OnTraceMemberPositionClicked");
        AllianceWarPayload.Instance.ShowAllianceTrack(_allianceWarRankItemData.AllianceId);
    }

    public void OnButtonGotoClicked()
    {
        Debug.Log("OnButtonGotoClicked");
        
        // Travel is refused with a toast while the war's start time is still ahead of server time.
        if (_allianceWarRankData.StartTime > NetServerTime.inst.ServerTimestamp) {
            UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_warfare_not_open"));
            return;
        }

        // Only a successful position reply leads anywhere. Popups and dialogs are closed and the
        // mode switched to PVP while the cloud covers the screen, and the jump to the location
        // runs when the cloud is lifted.
        AllianceWarPayload.Instance.GetInvadePosition(PlayerData.inst.userData.uid, _allianceWarRankItemData.AllianceId, (ret, location) => {
            if (ret) {
                UIManager.inst.Cloud.CoverCloud(() => {
                    UIManager.inst.CloseAllPopup();
                    UIManager.inst.CloseDlg();
                    GameEngine.Instance.CurrentGameMode = GameEngine.GameMode.PVPMode;
                    UIManager.inst.Cloud.PokeCloud(() => {
                        AllianceWarPayload.Instance.GotoTarget(location);
                    });
                });
            }
        });
    }

    /// <summary>
    /// Swaps the two layouts and makes the table lay out again at once, since the row's height
    /// changes with the layout.
    /// </summary>
    protected void ToggleOpenState(bool open)
    {
        _rootShowWhenOpened.SetActive(open);
        _rootShowWhenClosed.SetActive(!open);
        _container.repositionNow = true;
        _container.Reposition();
    }
    public void OnButtonOrePreviewClicked()
    {
        UnityEngine.Debug.Log("OnButtonOrePreviewClicked");

         // Opens the ore distribution popup preselected on this row's alliance.
         UIManager.inst.OpenPopup("AllianceWar/AllianceWarOreDistributionPopup",new AllianceWarOreDistributionPopup.Parameter(){ SelectAllianceID=_allianceWarRankItemData.AllianceId});
    }
}
