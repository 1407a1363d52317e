using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>
/// The cancel of the trap's training and a language chosen in the settings, played from the start in
/// a game of its own with its own server: the cancel ends the training that the shared running game's
/// tests find, and the new language restarts the game.
/// </summary>
public class CancelTrainingAndLanguageTests
{
	const string Taps = "OpeningSkip trap CircleMenu_cancel_train m_OkayButton trap CircleMenu_train "
		+ "PlayerInfoBtn SettingBtn language languageGrid_fr NoBtn languageGrid_de YesBtn";

	[Fact]
	public void TheTrapsTrainingIsCancelledByItsPopupsOkayAndALanguageChosenInTheSettingsIsSentAfterItsConfirmationAndRestartsTheGame()
	{
		StringBuilder log = new StringBuilder();
		JArray received = AllianceWarTeleportTests.Play(Taps, "game loop 2, Deep", log);
		Assert.Equal(5, (long)received.Single(c => (string)c["action"] == "City:cancelTrain")["params"]["building_id"]);
		Assert.True(AllianceWarTeleportTests.Logged(log, "screen on TrainTroopDlg"), "the trap does not offer to train again");
		Assert.Equal("de", (string)received.Single(c => (string)c["action"] == "Player:setLanguage")["params"]["lang"]);
		Assert.True(AllianceWarTeleportTests.Logged(log, "game loop 2, Deep"), "the game does not restart");
		Assert.False(AllianceWarTeleportTests.Logged(log, "Exception"));
	}
}
