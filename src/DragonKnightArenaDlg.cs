/*
 * The dragon knight arena, opened from its activity entry: the player's knight on its card
 * (DragonKnightPanel, with the arena score and the title that score holds) and the score the next
 * title needs (dk_arena_title_reward); the card follows the knight's row.
 */
using DB;
using UI;

public class DragonKnightArenaDlg : Dialog
{
	public DragonKnightPanel knightPanel;
	public UILabel nextTitleScoreLabel;

	public override void OnOpen(UIControler.UIParameter orgParam = null)
	{
		base.OnOpen(orgParam);
		DBManager.inst.DB_DragonKnight.onDataChanged += OnKnightChanged;
		UpdateUI();
	}

	public override void OnClose(UIControler.UIParameter orgParam = null)
	{
		base.OnClose(orgParam);
		DBManager.inst.DB_DragonKnight.onDataChanged -= OnKnightChanged;
	}

	private void OnKnightChanged(DragonKnightData knight)
	{
		UpdateUI();
	}

	private void UpdateUI()
	{
		UserDKArenaData arena = DBManager.inst.DB_DKArenaDB.GetCurrentData();
		// As the card does, a player without an arena record counts from 1000.
		long score = arena != null ? arena.score : 1000;
		knightPanel.SetData(DBManager.inst.DB_DragonKnight.GetDragonKnightData(), true, score);
		DKArenaTitleRewardInfo next = null;
		foreach (DKArenaTitleRewardInfo title in ConfigManager.inst.DB_DKArenaTitleReward.GetRows())
		{
			if (title.scoreMin > score && (next == null || title.scoreMin < next.scoreMin))
				next = title;
		}
		nextTitleScoreLabel.text = next != null ? Utils.FormatThousands(next.scoreMin.ToString()) : string.Empty;
	}
}
