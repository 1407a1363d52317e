/*
 * Asks the server for alliance 201's detail and, once the reply arrives, opens the join-and-apply
 * dialog on that stored alliance. It then taps the dialog's members button and checks each rank
 * header and the member rows under it. At first only R5's rows are filled while R4's stay empty.
 * Tapping R4's header fills its rows and leaves R5's as they were.
 */
using System.Collections;
using System.Linq;
using UI;
using UnityEngine;
using Xunit;

/// <summary>
/// Another alliance's members, by rank, from its detail screen opened as a row of the join list
/// opens it.
/// </summary>
[Collection("Running game")]
public class AllianceOtherMemberTests
{
	/// <summary>
	/// The shared game is taken but not kept, because these tests reach it only through static
	/// members.
	/// </summary>
	public AllianceOtherMemberTests(RunningGame game)
	{
	}

	/// <summary>
	/// Joins each member row's title, name and score with single spaces, for example "R5 Wolfmother
	/// 120000". The rows are taken from under the object named after the rank, so that object must
	/// exist before this is called.
	/// </summary>
	static string[] Rows(string rank)
	{
		return GameObject.Find(rank).GetComponentsInChildren<AllianceMemberItemRender>().Select(r => r.memberTitle.text + " " + r.memberName.text + " " + r.memberScore.text).ToArray();
	}

	[Fact]
	public void TheMembersButtonListsTheAlliancesMembersByRankAndAHeaderTapOpensItsRank()
	{
		// The dialog is opened inside the reply's callback because it is given
		// DB_Alliance.Get(201), which the test relies on the reply having stored.
		MessageHub.inst.GetPortByAction("Alliance:getAllianceDetailInfo").SendRequest(new Hashtable { { "alliance_id", 201 } }, (ret, data) =>
			UIManager.inst.OpenDlg("Alliance/AllianceJoinAndApplyDialog", new AllianceJoinAndApplyDialog.Parameter { allianceData = DB.DBManager.inst.DB_Alliance.Get(201) }, true, true, true));
		Assert.True(RunningGame.RunFramesUntil(() => GameObject.Find("membersButton") != null, 10));
		GameObject.Find("membersButton").SendMessage("OnClick");
		// Waits for both the R5 header and its one rendered row, because the assertions below read
		// both at once.
		Assert.True(RunningGame.RunFramesUntil(() => GameObject.Find("R5") != null && Rows("R5").Length == 1, 10));

		// Every header is checked, including empty ranks: R3 and R2 show "0/0".
		Assert.Equal(new[] { "R5 0/1", "R4 0/1", "R3 0/0", "R2 0/0", "R1 0/1" }, new[] { "R5", "R4", "R3", "R2", "R1" }
			.Select(r => GameObject.Find(r).GetComponent<AllianceMemberHeader>()).Select(h => h.mTitleName.text + " " + h.mOnlineCount.text));
		Assert.Equal(new[] { "R5 Wolfmother 120000" }, Rows("R5"));
		Assert.Empty(Rows("R4"));

		// The header tap fills R4 within the same frame, since the next line checks it without
		// waiting.
		GameObject.Find("R4").SendMessage("OnClick");
		Assert.Equal(new[] { "R4 Bearclaw 30000" }, Rows("R4"));
		Assert.Equal(new[] { "R5 Wolfmother 120000" }, Rows("R5"));
		// Closes the dialog so the next test in the shared game starts without it.
		UIManager.inst.CloseDlg();
	}
}
