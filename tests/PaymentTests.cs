/*
 * Buys a gold pack through the package payload and waits up to 20 seconds for its callback. It
 * then expects an order-creation call on the server, no sold-out toast and a player still unpaid.
 */
using UI;
using Xunit;

[Collection("Running game")]
public class PaymentTests
{
	readonly RunningGame game;

	public PaymentTests(RunningGame game)
	{
		this.game = game;
	}

	[Fact]
	public void ABuyGetsAnOrderFromTheServerAndWithNoPaidStoreEndsUnpaid()
	{
		bool finished = false;
		IAPStorePackagePayload.Instance.BuyProduct("gold_pack_1", "1", "1", () => finished = true);
		Assert.True(RunningGame.RunFramesUntil(() => finished, 20));
		Assert.Contains("player:validateAndCreateOrder", game.Received());
		Assert.DoesNotContain("sold_out", UIManager.inst.toast.label.text ?? string.Empty);
		Assert.False(PaymentManager.Instance.IsPaidUser);
	}
}
