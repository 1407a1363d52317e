/*
 * Checks that the boot, with no server at first, offered a retry and still reached a ready engine
 * in city mode.
 */
using Xunit;

[Collection("Running game")]
public class BootTests
{
	readonly RunningGame game;

	public BootTests(RunningGame game)
	{
		this.game = game;
	}

	[Fact]
	public void WithNoServerTheBootOffersARetryThatThenLeadsToTheCity()
	{
		Assert.True(game.RetryOfferedWithNoServer);
		Assert.True(GameEngine.IsReady());
		Assert.Equal(GameEngine.GameMode.CityMode, GameEngine.Instance.CurrentGameMode);
	}
}
