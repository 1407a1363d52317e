/*
 * One member row in the alliance-war tracking grid, showing portrait, power, name and coordinates
 * and letting the player jump to that member on the PVP map. SetData stores the member and
 * redraws; the location markers depend both on the member's kingdom value and on whether
 * AllianceWarPayload reports tracking as active. A kingdom value of zero or less is treated as an
 * unknown position.
 */
using System.Collections.Generic;
using UnityEngine;
using DB;
using I2.Loc;
using UI;

public class AllianceWarTrackSlot : MonoBehaviour {
    [SerializeField]
    private UITexture _texturePortrait;
    [SerializeField]
    private UILabel _labelPower;
    [SerializeField]
    private UILabel _labelK;
    [SerializeField]
    private UILabel _labelX;
    [SerializeField]
    private UILabel _labelY;
    [SerializeField]
    private UILabel _labelName;
    [SerializeField]
    private GameObject _objLocationKnown;
    [SerializeField]
    private GameObject _objLocationUnknown;
    [SerializeField]
    private GameObject _objCantTrack;

    private AllianceWarTrackData.TrackMemberData _trackMemberData;

    /// <summary>
    /// Until this is called the redraw methods and the click handler return without effect.
    /// </summary>
    public void SetData(AllianceWarTrackData.TrackMemberData trackMemberData) {
        _trackMemberData = trackMemberData;
        UpdateUI();
    }
    public void RefreshUI() {
        UpdateUI();
    }

    public void OnTrackLocationClicked() {
        if (_trackMemberData == null) {
            return;
        }
        // Travel is allowed only when the target's kingdom is the one the player is in; otherwise
        // a toast names that kingdom, unless the position is unknown.
        if (_trackMemberData.Location.K > 0 && _trackMemberData.Location.K != PlayerData.inst.userData.current_world_id) {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("0", _trackMemberData.Location.K.ToString());
            UIManager.inst.toast.Show(ScriptLocalization.GetWithPara("toast_alliance_warfare_tracking_kingdom", param, true));
            return;
        }
        // Reached only when the target's kingdom matches the player's or the position is unknown;
        // an unknown position does nothing.
        if (_trackMemberData.Location.K > 0) {
            UIManager.inst.CloseDlg();
            UIManager.inst.CloseAllPopup();
            // Outside PVP mode the switch happens under the cloud cover, and the PVP system is set
            // up from map data if it has no controller yet.
            if (GameEngine.Instance.CurrentGameMode != GameEngine.GameMode.PVPMode) {
                UIManager.inst.Cloud.CoverCloud(() => {
                    CitadelSystem.inst.ForceHide();
                    GameEngine.Instance.CurrentGameMode = GameEngine.GameMode.PVPMode;
                    if (PVPSystem.Instance.Controller == null) {
                        PVPMapData.Initialize();
                        PVPSystem.Instance.Setup(PVPMapData.MapData);
                    }
                    // Scheduled through ExecuteInSecs with zero delay instead of running inline;
                    // the cloud is lifted before the camera moves to the member and auto zoom
                    // starts.
                    Utils.ExecuteInSecs(0f, () => {
                        UIManager.inst.Cloud.PokeCloud(() => {
                            PVPSystem.Instance.Map.GotoLocation(_trackMemberData.Location, false);
                            UIManager.inst.tileCamera.StartAutoZoom();
                        });
                    });
                });
            } else {
                // Already in PVP mode, the map moves directly without the cloud transition.
                PVPSystem.Instance.Map.GotoLocation(_trackMemberData.Location, false);
            }
        }
    }

    private void UpdateUI() {
        if (_trackMemberData == null) {
            return;
        }
        Utils.SetPortrait(_texturePortrait, "Texture/Hero/player_portrait_" + _trackMemberData.Portrait);
        _labelPower.text = Utils.FormatThousands(_trackMemberData.Power.ToString());
        _labelK.text = string.Format("K:{0}", _trackMemberData.Location.K);
        _labelX.text = _trackMemberData.Location.X.ToString();
        _labelY.text = _trackMemberData.Location.Y.ToString();
        _labelName.text = _trackMemberData.Name;
        // All three markers are cleared before one is chosen, so a reused slot never shows two at
        // once.
        NGUITools.SetActive(_objLocationKnown, false);
        NGUITools.SetActive(_objLocationUnknown, false);
        NGUITools.SetActive(_objCantTrack, false);
        // Before tracking starts every member shows as unknown; during tracking a positive kingdom
        // shows the location and any other value shows the cannot-track marker.
        if (!AllianceWarPayload.Instance.TrackData.IsTracking) {
            NGUITools.SetActive(_objLocationUnknown, true);
        } else {
            NGUITools.SetActive(_objLocationKnown, _trackMemberData.Location.K > 0);
            NGUITools.SetActive(_objCantTrack, _trackMemberData.Location.K <= 0);
        }
    }
}
