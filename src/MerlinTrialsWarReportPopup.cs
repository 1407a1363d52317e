/*
 * Shows the outcome of a Merlin Trials battle on top of the shared war report popup. OnShow copies
 * the parameter fields, wraps any mail hashtable in an AbstractMailEntry that it hands to the base
 * class through the same parameter, then UpdateUI fills in win or lose labels and textures. When
 * opened straight after a battle, it also plays a sound and, on a win, attaches a VFX instance to
 * the result texture. Hiding removes that VFX and may open a follow-up popup: the mystery store
 * after a loss, or the group-complete popup after winning the final battle of a group.
 */
using UnityEngine;
using System.Collections;
using I2.Loc;
using UI;

public class MerlinTrialsWarReportPopup : WarReportPopup
{
	/// <summary>
	/// mailData, when set, is turned into the base parameter's hashtable and mail entry in OnShow.
	/// </summary>
	public class Parameter : BaseReportPopup.Parameter
	{
		public Hashtable mailData = null;
		public bool winWar = false;
		public bool openAfterBattle = false;
		public bool isMysteryShopExist = false;
		public long battleId = 0;
	};

    private const string PVP_RESULT_WIN_VFX = "fx_AnniversaryKingWarPopup_win";
    private const string VFX_PATH = "Prefab/Anniversary/";

    // UI
    [SerializeField]
    private UILabel _labelBattleResult;
	[SerializeField]
	private UILabel _labelBattleResultDesc;
	[SerializeField]
	private UITexture _textureBattleResult;
    [SerializeField]
    private UITexture _textureBattleFrame;

    // Data
    private Hashtable _mailData = null;
    private bool _winWar = false;
    private bool _openAfterBattle = false;
    private bool _isMysteryShopExist = false;
    private long _battleId = 0;

    private GameObject _vfxObj = null;
    private string _vfxName = string.Empty;

    public override string Type
    {
        get { return "MerlinTrials/MerlinTrialsWarReportPopup"; }
    }

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        // If the parameter is null or of another type, the fields keep their current values and
        // base.OnShow receives null.
        Parameter param = orgParam as Parameter;
        if (param != null)
        {
            _mailData = param.mailData;
            _winWar = param.winWar;
            _battleId = param.battleId;
            _openAfterBattle = param.openAfterBattle;
            _isMysteryShopExist = param.isMysteryShopExist;

            if (_mailData != null)
            {
                AbstractMailEntry mail = new AbstractMailEntry();
                mail.ApplyData(_mailData);
                param.hashtable = _mailData;
                param.mail = mail;
            }
        }

        _showLegend = false;
        _isMerlinTrials = true;
        base.OnShow(param);
        UpdateUI();
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
        DeleteVFX();
        CheckStatusAfterClose();
    }

    public void OnCloseClicked()
    {
        UIManager.inst.ClosePopup(ID);
    }

    private void CheckStatusAfterClose()
    {
        if (_openAfterBattle)
        {
            // After a loss the store opens only when the helper allows it and the caller reported
            // that no store exists yet.
            if (!_winWar && MerlinTrialsHelper.inst.ShouldShowMysteryShop() && !_isMysteryShopExist)
            {
                // Open mystery shop
                UIManager.inst.OpenPopup("MerlinTrials/MerlinMysteryStorePopup", new MerlinMysteryStorePopup.Parameter()
                    {
                        merlinTrialsMainId = MerlinTrialsHelper.inst.GetMysteryShopBattleId()
                    });
            }

            // After a win, each check returns early: the battle must end both its level and its
            // group, and the group's reward must not yet be marked collected.
            if (_winWar)
            {
                if (!MerlinTrialsHelper.inst.IsLastBattleOfLevel(_battleId))
                    return;

                if (!MerlinTrialsHelper.inst.IsLastBattleOfGroup(_battleId))
                    return;

                MerlinTrialsMainInfo info = ConfigManager.inst.DB_MerlinTrialsMain.Get(_battleId);

                // Check already collect reward. If yes, return immediately
                if (MerlinTrialsHelper.inst.IsGroupComplete(info.trialId))
                    return;

                MerlinTrialsLevelCompletePopup.Parameter param = new MerlinTrialsLevelCompletePopup.Parameter();
                param.groupId = info.trialId;

                // Open group complete popup
                UIManager.inst.OpenPopup("MerlinTrials/MerlinLevelCompletePopup", param);
                // Marking the group complete after opening the popup makes later closes for the
                // same group stop at the IsGroupComplete check.
                MerlinTrialsHelper.inst.SetGroupComplete(info.trialId);
            }
        }
    }

    private void UpdateUI()
	{
		title.text = Utils.XLAT("trial_challenge_result_title");

		if (_winWar)
		{ 
            _labelBattleResult.text = Utils.XLAT("dragon_knight_pvp_success");
			_labelBattleResultDesc.text = Utils.XLAT("trial_challenge_success_description");
			BuilderFactory.Instance.HandyBuild(_textureBattleResult, "Texture/DragonKnight/DungeonTexture/dragon_knight_pvp_result_win");
            BuilderFactory.Instance.HandyBuild(_textureBattleFrame, "Texture/GUI_Textures/annv_winner");

            // Sound and VFX are only played for a report opened right after a battle, not when it
            // is reopened from mail.
            if (_openAfterBattle)
            {
                _vfxName = PVP_RESULT_WIN_VFX;
                SetVFX(_vfxName);

                AudioManager.Instance.PlaySound("sfx_dragon_knight_pvp_win", false);
            }
        }
		else
		{
            _labelBattleResult.text = Utils.XLAT("dragon_knight_pvp_fail");
            _labelBattleResultDesc.text = Utils.XLAT("trial_challenge_fail_description");
			BuilderFactory.Instance.HandyBuild(_textureBattleResult, "Texture/DragonKnight/DungeonTexture/dragon_knight_pvp_result_lose");
            BuilderFactory.Instance.HandyBuild(_textureBattleFrame, "Texture/GUI_Textures/annv_lost");

            if (_openAfterBattle)
            {
                AudioManager.Instance.PlaySound("sfx_dragon_knight_pvp_lose", false);
            }
		}
	}

    private void SetVFX(string vfxUsedName)
    {
        if (!string.IsNullOrEmpty(vfxUsedName))
        {
            // The prefab path is the folder constant followed by the effect name; nothing is
            // created if loading returns null.
            var prefab = AssetManager.Instance.HandyLoad(VFX_PATH + vfxUsedName, typeof(GameObject)) as GameObject;
            if (prefab != null)
            {
                _vfxObj = (GameObject)Instantiate(prefab);
                // Parented to the result texture with zero position and unit scale so the effect
                // sits centred on it.
                _vfxObj.transform.parent = _textureBattleResult.transform;
                _vfxObj.transform.localPosition = Vector3.zero;
                _vfxObj.transform.localScale = Vector3.one;
            }
        }
    }

    private void DeleteVFX()
    {
        // Called on hide, so a later show starts with no effect attached.
        _vfxName = string.Empty;
        if (_vfxObj != null)
        {
            Destroy(_vfxObj);
            _vfxObj = null;
        }
    }
}
