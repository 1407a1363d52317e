/*
 * Sends a message to the player's own uid and checks that it lands unread in the Message list. It
 * then empties that list and reloads it from the server, expecting the same mail id again.
 */
using System.Collections;
using Xunit;

[Collection("Running game")]
public class MailTests
{
	public MailTests(RunningGame game)
	{
	}

	[Fact]
	public void AMessageToThePlayerReachesTheInboxAndTheServerListsIt()
	{
		MailController mail = PlayerData.inst.mail;
		bool sent = false;
		mail.API.SendMail(new ArrayList { PlayerData.inst.uid }, "Hello", () => sent = true);
		Assert.True(RunningGame.RunFramesUntil(() => sent, 10));
		AbstractMailEntry received = mail.GetMailListOfType(MailCategory.Message).GetMail().Find(m => m.GetBodyString() == "Hello");
		Assert.NotNull(received);
		Assert.False(received.isRead);

		// A fresh inbox loads it again from the server.
		mail.GetMailListOfType(MailCategory.Message).Clear();
		bool loaded = false;
		mail.API.GetList(0, (int)MailCategory.Message, () => loaded = true);
		Assert.True(RunningGame.RunFramesUntil(() => loaded, 10));
		Assert.Contains(mail.GetMailListOfType(MailCategory.Message).GetMail(), m => m.mailID == received.mailID);
	}
}
