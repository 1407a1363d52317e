/*
 * Checks UIManager's dialog stack and popup lifecycle on the shared game. A second dialog opened
 * over a first takes focus and leaves the first set up, and BackToPreDlg restores the first. A
 * path-opened message box shows its parameter text, and its okay press runs both callbacks.
 */
using UI;
using UnityEngine;
using Xunit;

[Collection("Running game")]
public class ScreenTests
{
	[Fact]
	public void ASecondDialogStacksOverTheFirstAndBackToPreDlgReturnsToIt()
	{
		UIManager.inst.OpenDlg("DungeonAncientStoreDialog", new DungeonAncientStoreDialog.Parameter { group = "dk_dungeon_shop", currency = "item_dk_dungeon_coin" });
		DungeonAncientStoreDialog first = Object.FindObjectOfType<DungeonAncientStoreDialog>();
		Assert.True(first._state.isStatesFocused);

		AllianceOtherMemberDialog.Parameter p = new AllianceOtherMemberDialog.Parameter();
		p.allianceData = new DB.AllianceData();
		UIManager.inst.OpenDlg("Alliance/AllianceOtherMemberDialog", p);
		AllianceOtherMemberDialog second = Object.FindObjectOfType<AllianceOtherMemberDialog>();
		Assert.True(second._state.isStatesFocused);
		// Under the second dialog, the first stays set up and loses only focus.
		Assert.True(first._state.isStatesSetuped);

		UIManager.inst.BackToPreDlg();
		// Going back tears the second dialog down and hands focus back to the first.
		Assert.True(second._state.isStatesUnsetuped);
		Assert.True(first._state.isStatesFocused);
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void APopupOpenedByPathShowsItsParameterAndClosingRunsItsHideHandler()
	{
		bool okay = false, closed = false;
		MessageBoxWith1Button.Parameter p = new MessageBoxWith1Button.Parameter();
		p.Title = "Title";
		p.Content = "Content";
		p.Okay = "OK";
		p.OkayCallback = () => okay = true;
		p.OnCloseCallback = () => closed = true;

		MessageBoxWith1Button popup = (MessageBoxWith1Button)UIManager.inst.OpenPopup("MessageBoxWith1Button", p);
		UILabel[] labels = popup.GetComponentsInChildren<UILabel>(true);
		Assert.Contains(labels, l => l.text == "Title");
		Assert.Contains(labels, l => l.text == "Content");

		// One okay press must run both the okay and close callbacks and remove the popup.
		popup.OnOkayPressed();
		Assert.True(okay);
		Assert.True(closed);
		Assert.Null(Object.FindObjectOfType<MessageBoxWith1Button>());
	}
}
