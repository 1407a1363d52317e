using System;
using System.Collections;
using System.Collections.Generic;
using UI;

/// <summary>
/// The march dialog that sends troops against a Merlin trials battle ("MerlinTrials/MerlinTrialsMarchAllocDlg").
/// The slider picks the share of each troop kind in the city; the march goes to the server
/// ("MerlinTrials:attack", our reading of the call), whose result updates the trials progress and
/// shows in the trials war report.
/// </summary>
public class MerlinTrialsMarchAllocDialog : Dialog
{
    public class Parameter : DialogParameter
    {
        public long battleId;
        /// <summary>
        /// Called with the battle id when the battle is over.
        /// </summary>
        public Action<long> onBattleFinishCallback;
    }

    public UILabel battleName;
    public UILabel troopCount;
    public UISlider troopSlider;
    public UIButton marchButton;

    private Parameter _param;

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
        _param = orgParam as Parameter;
        MerlinTrialsMainInfo info = _param == null ? null : ConfigManager.inst.DB_MerlinTrialsMain.Get(_param.battleId);
        battleName.text = info != null ? Utils.XLAT(info.id + "_name") : string.Empty;
        troopSlider.value = 1f;
        OnSliderChange();
    }

    public void OnSliderChange()
    {
        long total = 0;
        foreach (long count in PickedTroops().Values)
            total += count;
        troopCount.text = Utils.FormatThousands(total.ToString());
        marchButton.isEnabled = total > 0;
    }

    /// <summary>
    /// The troops picked, by troop id: the slider's share of each kind in the city, rounded down.
    /// </summary>
    private Dictionary<string, long> PickedTroops()
    {
        Dictionary<string, long> picked = new Dictionary<string, long>();
        foreach (KeyValuePair<string, long> troop in PlayerData.inst.playerCityData.troops)
        {
            long count = (long)Math.Floor(troop.Value * troopSlider.value);
            if (count > 0)
                picked[troop.Key] = count;
        }
        return picked;
    }

    public void OnMarchClick()
    {
        Hashtable troops = new Hashtable();
        foreach (KeyValuePair<string, long> troop in PickedTroops())
            troops[troop.Key] = troop.Value;
        if (_param == null || troops.Count == 0)
            return;
        Hashtable postData = new Hashtable();
        postData["battle_id"] = _param.battleId;
        postData["troops"] = troops;
        RequestManager.inst.SendRequest("MerlinTrials:attack", postData, OnBattleResult, true);
    }

    private void OnBattleResult(bool ret, object data)
    {
        Hashtable result = data as Hashtable;
        if (!ret || result == null)
            return;
        MerlinTrialsHelper.inst.Decode(result["trials"] as Hashtable);
        bool win = false;
        DB.DatabaseTools.UpdateData(result, "win", ref win);
        long battleId = _param.battleId;
        Action<long> callback = _param.onBattleFinishCallback;
        UIManager.inst.CloseDlg();
        UIManager.inst.OpenPopup("MerlinTrials/MerlinTrialsWarReportPopup", new MerlinTrialsWarReportPopup.Parameter
        {
            winWar = win,
            battleId = battleId,
            openAfterBattle = true
        });
        if (callback != null)
            callback(battleId);
    }
}
