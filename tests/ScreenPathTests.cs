using UI;
using UnityEngine;
using Xunit;

[Collection("Running game")]
public class ScreenPathTests
{
	[Fact]
	public void AScreenThatOpensAPopupWhileItOpensStaysOpenUnderIt()
	{
		// The marksman board sends a player who has not unlocked it to the unlock prompt at once.
		UIManager.inst.OpenDlg("Marksman/MarksmanPickDlg", null, true);
		Assert.NotNull(Object.FindObjectOfType<CommonConfirmPopup>());
		Assert.True(Object.FindObjectOfType<MarksmanPickDlg>()._state.isStatesFocused);
		UIManager.inst.CloseAllPopup();
		UIManager.inst.CloseDlg();
	}
}
