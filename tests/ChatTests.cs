/*
 * Joins chat group 77, sends a text to it on the chat channel and reads the group's history. The
 * test waits frames until each callback has run.
 */
using Rtm.Connection;
using Xunit;

[Collection("Running game")]
public class ChatTests
{
	public ChatTests(RunningGame game)
	{
	}

	[Fact]
	public void AGroupMessageSentOnTheChatChannelComesBackInTheGroupsHistory()
	{
		bool? joined = null, sent = null;
		// The nullable flags only record that a callback ran.
		PushManager.inst.GroupJoin(77, ok => joined = ok);
		Assert.True(RunningGame.RunFramesUntil(() => joined.HasValue, 10));
		PushManager.inst.SendGroup("chat", 77, Utils.Hash("text", "Hi all"), ok => sent = ok);
		Assert.True(RunningGame.RunFramesUntil(() => sent.HasValue, 10));
		Assert.True(sent.Value);

		MsgResult history = null;
		PushManager.inst.GroupHistoryMessage(77, 10, 0, result => history = result, 30);
		Assert.True(RunningGame.RunFramesUntil(() => history != null, 10));
		// The text must come back as sent from this player's uid.
		Assert.Contains(history.Msgs, m => m.From == PlayerData.inst.uid && m.Body.Contains("Hi all"));
	}
}
