/*
 * Opens dragon knight and building info popups directly through UIManager with their parameters,
 * reads what their rows show and closes them again. The expected texts and counts follow the
 * configuration and player data of the shared running game. The floor picker is read through the
 * callback that the test passes in.
 */
using System;
using System.Linq;
using UI;
using UnityEngine;
using Xunit;

[Collection("Running game")]
public class CitySweepTests
{
	[Fact]
	public void TheKnightsTalentTreeShowsEachNodesLevel()
	{
		UIManager.inst.OpenDlg("DragonKnight/DragonKnightTalentTreeDlg", new DragonKnightTalentTreeDlg.Parameter { index = 0 }, true);
		DragonKnightTalentSlot[] slots = UnityEngine.Object.FindObjectOfType<DragonKnightTalentTreeDlg>().GetComponentsInChildren<DragonKnightTalentSlot>();
		// Talent tree 1 stands at level 1 of 2 and tree 2 at 0 of 1.
		Assert.Equal("1/2", slots.First(s => s.talentTreeId == 1).panel.talentLevel.text);
		Assert.Equal("0/1", slots.First(s => s.talentTreeId == 2).panel.talentLevel.text);
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void ABuildingsMoreInfoListsARowForEachLevel()
	{
		BuildingInfoMoreInfoBasePopup popup = (BuildingInfoMoreInfoBasePopup)UIManager.inst.OpenPopup("BuildingInfo/BuildingInfoMoreInfoBasePopup", new BuildingInfoMoreInfoBasePopup.Parameter { info = ConfigManager.inst.DB_Building.GetData("farm_1") });
		GridElementComponent[] rows = popup.elementGrid.GetComponentsInChildren<GridElementComponent>();
		// farm_1's data gives three rows, one per level, whose first label is the level number.
		Assert.Equal(3, rows.Length);
		Assert.Equal(new[] { "1", "2", "3" }, rows.Select(r => r.grid.GetComponentsInChildren<UILabel>()[0].text));
		UIManager.inst.ClosePopup(popup.ID);
	}

	[Fact]
	public void TheKnightPicksTheFloorToEnterTheDungeonAt()
	{
		int picked = 0;
		// The callback stores the picked floor; the knight is at dungeon level 15.
		DragonKnightDungeonPickFloorPopup popup = (DragonKnightDungeonPickFloorPopup)UIManager.inst.OpenPopup("DragonKnight/DragonKnightDungeonPickFloorPopup", new DragonKnightDungeonPickFloorPopup.Parameter { currentDungeonLevel = 15, onPickButtonPressed = f => picked = f });
		DungeonFloorPickItemRenderer[] rows = popup.table.GetComponentsInChildren<DungeonFloorPickItemRenderer>();
		Assert.Equal(2, rows.Length);
		// Two floors are offered and none is picked yet, so enter is disabled.
		Assert.False(popup.dungeonEnterButton.isEnabled);

		// Sets the second row's toggle and calls its change handler by hand, as a tap would.
		rows[1].dungeonFloorPickToggle.value = true;
		rows[1].OnFloorPickToggleChanged();
		Assert.True(popup.dungeonEnterButton.isEnabled);
		popup.OnEnterBtnPressed();
		// The second row stands for floor 11.
		Assert.Equal(11, picked);
	}

	[Fact]
	public void TheDungeonRewardsListTheItemsOfEachRank()
	{
		DragonKnightDungeonRewardsPopup popup = (DragonKnightDungeonRewardsPopup)UIManager.inst.OpenPopup("DragonKnight/DragonKnightDungeonRewardsPopup", new DragonKnightDungeonRewardsPopup.Parameter { rankFinishTime = NetServerTime.inst.ServerTimestamp + 3600 });
		DungeonRewardItemRenderer[] ranks = popup.table.GetComponentsInChildren<DungeonRewardItemRenderer>();
		Assert.Equal(3, ranks.Length);
		// The first rank holds a single reward, two of item 2602, shown under the item's localized
		// name.
		DungeonRewardSubItemRenderer first = ranks[0].table.GetComponentsInChildren<DungeonRewardSubItemRenderer>().Single();
		Assert.Equal(ConfigManager.inst.DB_Items.GetItem(2602).LocName, first.itemName.text);
		Assert.Equal("2", first.itemCount.text);
		UIManager.inst.ClosePopup(popup.ID);
	}

	[Fact]
	public void AKnightSkillsInfoListsItsBenefitAtTheKnightsLevel()
	{
		// A stage 1 skill whose benefits hold property 44, so the popup shows a row for it.
		DragonKnightSkillInfo skill = ConfigManager.inst.DB_DragonKnightSkill.GetDragonKnightAllStageInfo()[1].First(s => s.benefits.benefits.ContainsKey("44"));
		DragonKnightSkillInfoPopup popup = (DragonKnightSkillInfoPopup)UIManager.inst.OpenPopup("DragonKnight/DragonKnightSkillInfoPopup", new DragonKnightSkillInfoPopup.Parameter { skillInfo = skill });
		// Only active rows count, and exactly one must be active.
		Transform row = popup.benefitContent.grid.transform.Cast<Transform>().Single(t => t.gameObject.activeSelf);
		Assert.Equal(ConfigManager.inst.DB_Properties[44].Name, row.Find("Name").GetComponent<UILabel>().text);
		UIManager.inst.ClosePopup(popup.ID);
	}
}
