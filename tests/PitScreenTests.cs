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
	public void SigningUpFromTheSignUpPopupRunsSignedCallbackAndTheEventReadsSigned()
	{
		bool? signed = null;
		PitExplorePayload.Instance.ShowPitSignupScene((ret, data) => signed = ret);
		Assert.True(RunningGame.RunFramesUntil(() => Object.FindObjectOfType<PitExploreSignUpPopup>() != null, 10));
		Object.FindObjectOfType<PitExploreSignUpPopup>().OnSignupPressed();
		Assert.True(RunningGame.RunFramesUntil(() => signed == true, 10));
		Assert.True(PitExplorePayload.Instance.CurrentActivitySigned);
		Assert.Null(Object.FindObjectOfType<PitExploreSignUpPopup>());
		Assert.Contains(JArray.Parse(game.Received()), c => (string)c["action"] == "Abyss:signUp");

		// A second sign-up is refused and reported to the callback.
		PitExplorePayload.Instance.ShowPitSignupScene((ret, data) => signed = ret);
		Assert.True(RunningGame.RunFramesUntil(() => Object.FindObjectOfType<PitExploreSignUpPopup>() != null, 10));
		Object.FindObjectOfType<PitExploreSignUpPopup>().OnSignupPressed();
		Assert.True(RunningGame.RunFramesUntil(() => signed == false, 10));
		UIManager.inst.ClosePopup(Object.FindObjectOfType<PitExploreSignUpPopup>().ID);
	}
}
