/*
 * Shows the pre-battle duel splash. The left panels get the local player and their knight, and the
 * right panels get the opponent passed in the parameter. The speed and skip buttons appear only
 * while VIP is active and grants the matching privilege. While the splash is open the battle HUD
 * buttons are hidden. Closing restores them and, unless the player chose skip, starts the battle,
 * so OnSkip must set m_Skip before it closes the popup.
 */
using DB;
using UI;
using UnityEngine;

public class DragonKnightPVPSplashPopup : UI.Popup
{
	public class Parameter : UI.Popup.PopupParameter
	{
		public DB.UserData target;

		public DB.DragonKnightData targetDK;

		public DB.UserDKArenaData targetArena;
	}

	public DragonKnightUserPanel m_LeftUser;

	public DragonKnightUserPanel m_RightUser;

	public DragonKnightPanel m_LeftDK;

	public DragonKnightPanel m_RightDK;

	public UIButton SkipButton;

	public DragonKnightSpeedUpButton SpeedButton;

	/// <summary>
	/// Set by OnSkip just before closing; OnClose reads it so the battle is not started a second
	/// time.
	/// </summary>
	private bool m_Skip;

	public override void OnOpen(UIControler.UIParameter orgParam)
	{
		base.OnOpen(orgParam);
		AudioManager.Instance.StopAndPlaySound("sfx_dragon_knight_battle_boss");
		Parameter parameter = orgParam as Parameter;
		DB.UserDKArenaData currentData = DBManager.inst.DB_DKArenaDB.GetCurrentData();
		m_LeftUser.SetData(PlayerData.inst.userData);
		// Falls back to a score of 1000 when no current arena record exists.
		m_LeftDK.SetData(PlayerData.inst.dragonKnightData, true, (currentData != null) ? currentData.score : 1000);
		m_RightUser.SetData(parameter.target);
		// The opponent score also falls back to 1000 when no arena data is passed.
		m_RightDK.SetData(parameter.targetDK, true, ((parameter.targetArena != null) ? parameter.targetArena.score : 1000));
		VIP_Level_Info vIPLevelInfo = PlayerData.inst.hostPlayer.VIPLevelInfo;
		bool active = PlayerData.inst.hostPlayer.VIPActive;
		DragonKnightSystem.Instance.Controller.BattleHud.HideButtons();
		SpeedButton.gameObject.SetActive(active && (vIPLevelInfo.ContainsPrivilege("dk_dungeon_speedup_2") || vIPLevelInfo.ContainsPrivilege("dk_dungeon_speedup_4")));
		SkipButton.gameObject.SetActive(active && vIPLevelInfo.ContainsPrivilege("dk_dungeon_skip"));
		SpeedButton.Restore = false;
		SpeedButton.callback = delegate
		{
			DragonKnightSystem.Instance.Controller.BattleHud.SpeedButton.Reset();
		};
	}

	public void OnSkip()
	{
		Time.timeScale = 1f;
		m_Skip = true;
		BattleManager.Instance.AutoAttack();
		UIManager.inst.ClosePopup(ID);
	}

	public override void OnClose(UIControler.UIParameter orgParam)
	{
		base.OnClose(orgParam);
		DragonKnightSystem.Instance.Controller.BattleHud.ShowButtons();
		if (!m_Skip)
		{
			BattleManager.Instance.Start();
		}
	}

	public void OnStartGame()
	{
		UIManager.inst.ClosePopup(ID);
	}

	private void OnTutorialFinished()
	{
		BattleManager.Instance.Start();
		TutorialManager.Instance.onTutotialFinished -= OnTutorialFinished;
	}
}
