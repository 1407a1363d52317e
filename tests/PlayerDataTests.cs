/*
 * Checks alliance data on the shared game. The rename header masks a listed word, and a clean name
 * goes out as one rename call carrying the alliance id. The super mine built from config id 3
 * reports its march, hourly speed, and gathered and remaining amounts.
 */
using System.Linq;
using DB;
using Newtonsoft.Json.Linq;
using UI;
using UnityEngine;
using Xunit;

[Collection("Running game")]
public class PlayerDataTests
{
	readonly RunningGame game;

	public PlayerDataTests(RunningGame game)
	{
		this.game = game;
	}

	[Fact]
	public void ARenameToAListedWordIsMaskedAndNotSentButACleanOneGoesToThePlayersAlliance()
	{
		AllianceChangeNameHeader header = Resources.Load<GameObject>("AllianceChangeNameHeader").GetComponent<AllianceChangeNameHeader>();
		UIInput input = header.transform.Find("m_NameInput").GetComponent<UIInput>();

		input.value = "Shit";
		header.OnChangeName();
		// The filter is applied to the input's text, so a four-letter listed word comes back as
		// four asterisks.
		Assert.Equal("****", IllegalWordsUtils.Filter(input.value));

		input.value = "Iron Pack";
		header.OnChangeName();
		RunningGame.RunFramesUntil(() => game.Received().Contains("Iron Pack"), 10);
		// The received log is filtered to rename calls, so Assert.Single fails if the earlier
		// masked attempt also produced one.
		JToken[] renames = JArray.Parse(game.Received()).Where(call => (string)call["action"] == "Alliance:changeAllianceName").ToArray();
		Assert.Single(renames);
		Assert.Equal("Iron Pack", (string)renames[0]["params"]["name"]);
		Assert.Equal(501, (long)renames[0]["params"]["alliance_id"]);
	}

	[Fact]
	public void TheSuperMineOfThePlayersAllianceShowsTheGatheringOfTheMarchStationedThere()
	{
		AllianceSuperMineData mine = DBManager.inst.DB_AllianceSuperMine.GetMyDataByBuildingConfigId(3);
		Assert.Equal(703, mine.CurrentTroopId);
		Assert.Equal("9,000/h", AllianceBuildUtils.GetSuperMineGatheringSpeed(3, mine.Location));
		// The march has gathered for ten minutes or more at 2.5 a second.
		Assert.InRange(AllianceBuildUtils.GetSuperMineGatheredResources(3), 1500, mine.Resources);
		// What remains is bounded by the mine's total less the at least 1500 already gathered.
		Assert.InRange(AllianceBuildUtils.GetSuperMineRemainingResources(3), 0, mine.Resources - 1500);
	}
}
