/*
 * Shows one quest from DBManager.DB_Quest by id and keeps it current: while shown, it listens to
 * the quest table's change and update events and redraws only for its own quest. Claiming hands
 * the id to the player's QuestManager and closes the dialog at once, without waiting for the
 * reply.
 */
using DB;
using UI;

/// <summary>
/// The details of one empire quest: its name, its progress toward the goal and, once it is done,
/// the claim button.
/// </summary>
public class QuestEmpireDetailsDlg : UI.Dialog
{
	public class Parameter : DialogParameter
	{
		public long questId;
	}

	public UILabel questName;
	public UIProgressBar progressBar;
	public UILabel progressLabel;
	public UIButton claimButton;

	private long _questId;

	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);
		_questId = (orgParam as Parameter).questId;
		DBManager.inst.DB_Quest.onDataChanged += Refresh;
		DBManager.inst.DB_Quest.onDataUpdated += Refresh;
		UpdateUI();
	}

	/// <summary>
	/// Unsubscribing here pairs with the subscriptions in OnShow, so a hidden dialog is not redrawn
	/// and handlers do not pile up across shows.
	/// </summary>
	public override void OnHide(UIControler.UIParameter orgParam)
	{
		base.OnHide(orgParam);
		DBManager.inst.DB_Quest.onDataChanged -= Refresh;
		DBManager.inst.DB_Quest.onDataUpdated -= Refresh;
	}

	void Refresh(long questId)
	{
		if (questId == _questId)
		{
			UpdateUI();
		}
	}

	void UpdateUI()
	{
		QuestData2 quest = DBManager.inst.DB_Quest.Get(_questId);
		if (quest == null)
		{
			return;
		}
		questName.text = I2.Loc.ScriptLocalization.Get(quest.Info.Loc_Name, true);
		BasePresent present = quest.Present;
		present.Refresh();
		progressBar.value = present.GetProgressBarValue();
		progressLabel.text = present.GetProgressContent();
		claimButton.gameObject.SetActive(quest.Status == 1);
	}

	public void OnClaimButtonPress()
	{
		PlayerData.inst.QuestManager.ClaimQuest(_questId);
		UIManager.inst.CloseDlg();
	}
}
