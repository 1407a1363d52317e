/*
 * The points each member of the player's alliance scored in the running alliance event, highest
 * first, with the player's own place above the list: the ranking popup over the alliance event,
 * asking the server for its member ranking.
 */
using UI;

public class AllianceEventParticipationPopup : TimeLimitActivityRankPopup
{
	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow(new Parameter { isStepRank = true, data = ActivityManager.Intance.allianceActivity });
		title.text = Utils.XLAT("event_alliance_player_points");
	}

	protected override string RankType
	{
		get { return "member"; }
	}
}
