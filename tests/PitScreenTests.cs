using System.Linq;
using Newtonsoft.Json.Linq;
using UI;
using UnityEngine;
using Xunit;

[Collection("Running game")]
public class PitScreenTests
{
	readonly RunningGame game;

	public PitScreenTests(RunningGame game)
	{
		this.game = game;
	}

	[Fact]
	public void SigningUpFromThePitsButtonMarksTheEventSignedAndASecondSignUpIsRefused()
	{
		// The pit's row in the activity hub, then its sign-up button (unless the pit's test signed
		// up before: the button then enters).
		foreach (string name in new[] { "ActivityBtn", "Event_Pit" })
			RunningGame.Tap(name);
		if (!PitExplorePayload.Instance.CurrentActivitySigned)
		{
			RunningGame.Tap("SignUpBtn");
			RunningGame.WaitFor<PitExploreSignUpPopup>();
			RunningGame.Tap("SignupBtn");
			Assert.True(RunningGame.RunFramesUntil(() => PitExplorePayload.Instance.CurrentActivitySigned, 10));
			Assert.Null(Object.FindObjectOfType<PitExploreSignUpPopup>());
		}
		Assert.Contains(JArray.Parse(game.Received()), c => (string)c["action"] == "Abyss:signUp");
		UIManager.inst.CloseDlg();

		// A second sign-up is refused and reported to the callback.
		bool? signed = null;
		PitExplorePayload.Instance.ShowPitSignupScene((ret, data) => signed = ret);
		Assert.True(RunningGame.RunFramesUntil(() => Object.FindObjectOfType<PitExploreSignUpPopup>() != null, 10));
		Object.FindObjectOfType<PitExploreSignUpPopup>().OnSignupPressed();
		Assert.True(RunningGame.RunFramesUntil(() => signed == false, 10));
		UIManager.inst.ClosePopup(Object.FindObjectOfType<PitExploreSignUpPopup>().ID);
	}
}
