using System;
using UI;

/// <summary>
/// The details of a Merlin trials battle's monster ("MerlinTrials/MonsterDetailPopup"): its name,
/// level and state, with a button to show its city on the trials map and one to attack it.
/// </summary>
public class MerlinTrialsMonsterDetailPopup : Popup
{
    public class Parameter : PopupParameter
    {
        public long battleId;
        /// <summary>
        /// Called with the battle id to focus its city on the trials map.
        /// </summary>
        public Action<long> onFocus;
        /// <summary>
        /// Called with the battle id when a battle started from the popup is over.
        /// </summary>
        public Action<long> onBattleFinished;
    }

    public UILabel monsterName;
    public UILabel monsterLevel;
    public UITexture monsterIcon;
    public UIButton attackButton;
    public UILabel statusLabel;

    private Parameter _param;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        _param = orgParam as Parameter;
        MerlinTrialsMainInfo info = _param == null ? null : ConfigManager.inst.DB_MerlinTrialsMain.Get(_param.battleId);
        if (info == null)
            return;
        monsterName.text = Utils.XLAT(info.id + "_name");
        monsterLevel.text = info.level.ToString();
        BuilderFactory.Instance.HandyBuild(monsterIcon, info.IconPath);
        MerlinMonsterStatus status = MerlinTrialsHelper.inst.GetMonsterStatus(_param.battleId);
        attackButton.isEnabled = status == MerlinMonsterStatus.can_attack;
        statusLabel.text = Utils.XLAT("trial_monster_status_" + status);
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
        BuilderFactory.Instance.Release(monsterIcon);
    }

    public void OnFocusClick()
    {
        if (_param != null && _param.onFocus != null)
            _param.onFocus(_param.battleId);
        UIManager.inst.ClosePopup(ID);
    }

    public void OnAttackClick()
    {
        if (_param == null)
            return;
        UIManager.inst.ClosePopup(ID);
        UIManager.inst.OpenDlg("MerlinTrials/MerlinTrialsMarchAllocDlg", new MerlinTrialsMarchAllocDialog.Parameter
        {
            battleId = _param.battleId,
            onBattleFinishCallback = _param.onBattleFinished
        }, true, true, true);
    }

    public void OnCloseClick()
    {
        UIManager.inst.ClosePopup(ID);
    }
}
