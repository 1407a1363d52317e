/*
 * Feeds one chat-channel push through an Rtm_Process twice. The first delivery updates the user
 * table and sets the dice score from the payload; the repeat must leave a score zeroed in between
 * untouched.
 */
using DB;
using Xunit;

[Collection("Running game")]
public class PushTests
{
	public PushTests(RunningGame game)
	{
	}

	[Fact]
	public void APushFromTheChatChannelUpdatesTheTablesAndReachesItsHandlerOnce()
	{
		RtmCallback.Rtm_Process processor = new RtmCallback.Rtm_Process(null);
		string push = "{\"cmd\":\"open_craps\",\"data\":{\"user\":[{\"uid\":1001,\"name\":\"Renamed\"}]},\"payload\":{\"integral\":42}}";
		processor.RecvMessage(1, 90, push, 7, 0);
		Assert.True(RunningGame.RunFramesUntil(() => DBManager.inst.DB_User.Get(1001).userName == "Renamed", 10));
		Assert.Equal(42, DicePayload.Instance.TempDiceData.Score);

		// The same message delivered again is dropped.
		DicePayload.Instance.TempDiceData.Score = 0;
		processor.RecvMessage(1, 90, push, 7, 0);
		// A never-true condition runs frames for one second before the score is read.
		RunningGame.RunFramesUntil(() => false, 1);
		Assert.Equal(0, DicePayload.Instance.TempDiceData.Score);
	}
}
