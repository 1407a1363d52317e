/*
 * Builds an alliance fortress rename row by hand, giving it fresh label, input and sprite objects,
 * and checks how it judges a typed name. The input's onChange is wired to OnNameInputChanged, so
 * setting value updates the status sprite. The applied flag records whether DoModify ran the
 * callback passed to SetData.
 */
using UnityEngine;
using Xunit;

public class AllianceFortressRenameTests
{
	bool applied;

	AllianceChangeFortressItemRenderer NewRow()
	{
		AllianceChangeFortressItemRenderer row = new GameObject("row").AddComponent<AllianceChangeFortressItemRenderer>();
		row.m_NameLabel = new GameObject("label").AddComponent<UILabel>();
		row.m_NameInput = new GameObject("input").AddComponent<UIInput>();
		row.m_NameStatus = new GameObject("status").AddComponent<UISprite>();
		row.m_NameGrey = new GameObject("grey").AddComponent<UISprite>();
		row.m_NameInput.onChange.Add(new EventDelegate(row.OnNameInputChanged));
		row.SetData("Fortress 1", "Old", true, () => applied = true);
		return row;
	}

	[Fact]
	public void ANewNameOfTenBytesIsAcceptedAndApplied()
	{
		AllianceChangeFortressItemRenderer row = NewRow();
		// The name is still the initial "Old", so DoModify must not run the callback.
		row.DoModify();
		Assert.False(applied);

		// Counting brackets as three bytes each, as the test names state, gives 3 + 4 + 3 = 10
		// bytes, which the row accepts.
		row.m_NameInput.value = "[Keep]";
		Assert.Equal("green_tick", row.m_NameStatus.spriteName);
		row.DoModify();
		Assert.True(applied);
	}

	[Fact]
	public void BracketsCountAsThreeBytesSoALongerBracketedNameIsRefused()
	{
		AllianceChangeFortressItemRenderer row = NewRow();
		// By the same count this is 3 + 5 + 3 = 11 bytes, one more than the accepted name, and the
		// row refuses it.
		row.m_NameInput.value = "[Keeps]";
		Assert.Equal("red_cross", row.m_NameStatus.spriteName);
		row.DoModify();
		Assert.False(applied);
	}
}
