/*
 * Drives the dragon's level-up, skill, emblem and knight screens by calling their handlers and
 * UIEventListener clicks directly. It then waits frames for the dragon data, item counts or
 * essence to change. The emblem tests open the compose dialog and reach the skill slots and the
 * smelter from it. Essence and item counts are read before an action and compared after it, so
 * earlier changes by other tests do not matter.
 */
using System.Linq;
using DB;
using UI;
using UnityEngine;
using Xunit;

[Collection("Running game")]
public class DragonSkillTests
{
	readonly RunningGame game;

	public DragonSkillTests(RunningGame game)
	{
		this.game = game;
	}

	[Fact]
	public void TheLevelUpPopupGivesTheLevelsRewardsAndItsSkillButtonOpensTheSkillsWhereASkillIsSet()
	{
		// A dragon row that comes with a level not announced yet (the experience that brought it) opens its level-up popup.
		// The boot announced level 2 already, its record stamped with the present time as the popup stamps it.
		DBManager.inst.DB_Stats.Update(Utils.Hash("uid", PlayerData.inst.uid, "name", "last_notify_dragon_level", "value", 1), (long)(NetServerTime.inst.UpdateTime * 1000));
		DBManager.inst.DB_Dragon.UpdateDatas(new System.Collections.ArrayList { Utils.Hash("uid", PlayerData.inst.uid, "level", 2, "xp", PlayerData.inst.dragonData.Xp + 1) }, DBManager.inst.LastServerTime);
		// The popup is open as soon as UpdateDatas returns, before any frame runs.
		Assert.NotNull(Object.FindObjectOfType<DragonLevelUpPopup>());
		// Level 2 gives two dragon experience items.
		Assert.True(RunningGame.RunFramesUntil(() => DBManager.inst.DB_Item.GetQuantity(2405) == 2, 10));
		Object.FindObjectOfType<DragonLevelUpPopup>().OnDragonSkillButtonClick();
		DragonSkillDlg dlg = Object.FindObjectOfType<DragonSkillDlg>();
		DragonData dragon = PlayerData.inst.dragonData;
		// The wind shield's row, found by its name key.
		DragonSkillItemRenderer wind = dlg.GetComponentsInChildren<DragonSkillItemRenderer>().First(r => r.nameLabel.text == "dragon_skill_wind_shield_name");
		// Level 2 opens one slot, which holds the fire breath: the wind shield waits until it is taken out.
		wind.OnClick(null);
		// Tapping the filled slot after picking the wind shield empties it; 0 means no skill
		// group.
		dlg.slots[0].OnClick(null);
		Assert.True(RunningGame.RunFramesUntil(() => dragon.SkillGroupIDList[0] == 0, 10));

		dlg.GetComponentsInChildren<DragonSkillItemRenderer>().First(r => r.nameLabel.text == "dragon_skill_wind_shield_name").OnClick(null);
		// Tapped again with the slot free, the wind shield goes in as skill group 2, and the
		// request names skill 3.
		Assert.True(RunningGame.RunFramesUntil(() => dragon.SkillGroupIDList[0] == 2, 10));
		Assert.Equal("dragon_skill_wind_shield_name", dlg.slots[0].nameLabel.text);
		Assert.Matches("\"action\":\"Dragon:setSkill\",\"params\":{[^}]*\"skill_id\":3", game.Received());
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void TheComposeDialogsBackLeadsToTheSkillSlotsWhereAnEmblemIsSetInItsSlot()
	{
		UIManager.inst.OpenDlg("DragonEmblem/DragonEmblemComposeDialog", new DragonEmblemComposeDialog.Parameter(), true, true, true);
		DragonEmblemComposeDialog compose = Object.FindObjectOfType<DragonEmblemComposeDialog>();
		// Calls the back button's click delegate directly.
		UIEventListener.Get(compose.buttonBack.gameObject).onClick(compose.buttonBack.gameObject);
		DragonSkillConfigDialog dlg = Object.FindObjectOfType<DragonSkillConfigDialog>();
		Assert.True(dlg.emblemSlots[0].gameObject.activeSelf);
		// Level 2 opens only the first slot.
		Assert.False(dlg.emblemSlots[1].gameObject.activeSelf);

		UIEventListener.Get(dlg.emblemSlots[0].SpriteFrame.gameObject).onClick(null);
		DragonEmblemInsetPopup popup = Object.FindObjectOfType<DragonEmblemInsetPopup>();
		// The fire emblem is the only slot holding an emblem.
		DragonEmblemItemSlot fire = popup.GetComponentsInChildren<DragonEmblemItemSlot>().Single(s => s.EmblemInfo != null);
		fire.m_Toggle.value = true;
		fire.OnToggleChanged();
		popup.OnEmbedGemPressed();
		// Embedding puts item 4101 in slot 0, whose label then shows +1, and the popup closes.
		Assert.True(RunningGame.RunFramesUntil(() => PlayerData.inst.dragonData.EmblemItemIDList[0] == 4101, 10));
		Assert.Equal("+1", dlg.emblemSlots[0].LabelEnhanceLevel.text);
		Assert.Null(Object.FindObjectOfType<DragonEmblemInsetPopup>());

		// A full slot offers to take its emblem out.
		UIEventListener.Get(dlg.emblemSlots[0].SpriteFrame.gameObject).onClick(null);
		// Confirms the removal, which empties the slot and its label.
		Object.FindObjectOfType<DragonEmblemRemovePopup>().OnBuyAndUsePressed();
		Assert.True(RunningGame.RunFramesUntil(() => PlayerData.inst.dragonData.EmblemItemIDList[0] == 0, 10));
		Assert.Equal(string.Empty, dlg.emblemSlots[0].LabelEnhanceLevel.text);
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void SmeltingAPickedEmblemTurnsItIntoEssence()
	{
		UIManager.inst.OpenDlg("DragonEmblem/DragonEmblemComposeDialog", new DragonEmblemComposeDialog.Parameter(), true, true, true);
		Object.FindObjectOfType<DragonEmblemComposeDialog>().OnSmeltClick();
		DragonEmblemSmeltDialog dlg = Object.FindObjectOfType<DragonEmblemSmeltDialog>();
		long essence = PlayerData.inst.userData.EmblemEssence;
		// Counts both emblem items, since either may be the one listed first.
		long emblems = DBManager.inst.DB_Item.GetQuantity(4101) + DBManager.inst.DB_Item.GetQuantity(4103);

		// The listed emblems are the rows of the picker's table.
		dlg.GetComponentsInChildren<DragonEmblemSmeltPickSlot>().First(s => s.transform.parent.GetComponent<UITable>() != null).OnSlotClick();
		DragonEmblemSmeltPickPopup pick = Object.FindObjectOfType<DragonEmblemSmeltPickPopup>();
		// Picks one emblem by typing 1 and calling the input's change handler.
		pick.GetComponentInChildren<UIInput>().value = "1";
		pick.OnInputChange();
		pick.OnItemUsePressed();
		dlg.OnSmelterButtonClick();
		// Confirms the smelt in the two-button box.
		Object.FindObjectOfType<MessageBoxWith2Buttons>().OnYes();
		// Both emblems hold 50 essence.
		Assert.True(RunningGame.RunFramesUntil(() => PlayerData.inst.userData.EmblemEssence == essence + 50, 10));
		// One emblem is gone.
		Assert.Equal(emblems - 1, DBManager.inst.DB_Item.GetQuantity(4101) + DBManager.inst.DB_Item.GetQuantity(4103));
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void TheKnightGuideLeadsToTheKnightsProfile()
	{
		UIManager.inst.OpenPopup("DragonKnight/DragonKnightGuidePopup", null);
		DragonKnightGuidePopup guide = Object.FindObjectOfType<DragonKnightGuidePopup>();
		// The guide shows the knight's name.
		Assert.Equal(DBManager.inst.DB_DragonKnight.GetDragonKnightData().Name, guide.knightPanel.m_DKName.text);
		guide.OnGoClick();
		Assert.True(UIManager.inst.IsDlgExist("DragonKnight/DragonKnightProfileDlg"));
		Assert.Null(Object.FindObjectOfType<DragonKnightGuidePopup>());
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void EnhancingAnEmblemSpendsEssenceOnItsNextLevel()
	{
		// currentSelectInfoID 1 selects item 4101.
		UIManager.inst.OpenDlg("DragonEmblem/DragonEmblemComposeDialog", new DragonEmblemComposeDialog.Parameter { currentSelectInfoID = 1 }, true, true, true);
		DragonEmblemComposeContent content = Object.FindObjectOfType<DragonEmblemComposeDialog>().content;
		Assert.Equal(4101, content.current.componentData.ItemID);
		long essence = PlayerData.inst.userData.EmblemEssence;
		UIEventListener.Get(content.buttonEnhance.gameObject).onClick(null);
		// Enhancing turns it into item 4102, spends 100 essence and opens the success popup.
		Assert.True(RunningGame.RunFramesUntil(() => DBManager.inst.DB_Item.GetQuantity(4102) == 1, 10));
		Assert.Equal(essence - 100, PlayerData.inst.userData.EmblemEssence);
		Assert.NotNull(Object.FindObjectOfType<DragonEmblemEnhanceSuccessPopup>());
		UIManager.inst.CloseAllPopup();
		UIManager.inst.CloseDlg();
	}
}
