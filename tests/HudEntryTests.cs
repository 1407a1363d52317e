/*
 * Checks that the HUD's lottery entry becomes visible once the lottery payload says it can show,
 * and that tapping it opens either of the two lottery dialogs.
 */
using UI;
using UnityEngine;
using Xunit;

[Collection("Running game")]
public class HudEntryTests
{
	public HudEntryTests(RunningGame game)
	{
	}

	[Fact]
	public void ThePublicHudsLotteryEntryShowsWhileTheEventRunsAndTappingItOpensTheLottery()
	{
		LotteryDiyHUD entry = UIManager.inst.publicHUD.GetComponentInChildren<LotteryDiyHUD>();
		Assert.True(RunningGame.RunFramesUntil(LotteryDiyPayload.Instance.CanLotteryShow, 5));
		Assert.True(RunningGame.RunFramesUntil(() => entry.rootNode.activeSelf, 2));

		RunningGame.Tap("LotteryDiy");
		Assert.True(RunningGame.RunFramesUntil(() => Object.FindObjectOfType<LotteryDiyPickDlg>() != null || Object.FindObjectOfType<LotteryDiyPlayDlg>() != null, 10));
		UIManager.inst.CloseDlg();
	}
}
