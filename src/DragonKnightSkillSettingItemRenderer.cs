/*
 * Draws one selectable active skill with its name, description and icon. It shows an assigned hint
 * while the dungeon data lists that skill as assigned. SetData subscribes to dungeon data updates
 * so the hint follows changes. ClearData unsubscribes and must run before the object is reused, or
 * a second SetData would add the handler twice.
 */
using DB;
using UnityEngine;

public class DragonKnightSkillSettingItemRenderer : MonoBehaviour
{
	public UITexture skillTexture;

	public UILabel skillName;

	public UILabel skillHintText;

	public UILabel skillAssignedHint;

	private DragonKnightTalentInfo _talentInfo;

	public DragonKnightTalentInfo TalentInfo
	{
		get
		{
			return _talentInfo;
		}
		set
		{
			_talentInfo = value;
		}
	}

	public void SetData(DragonKnightTalentInfo talentInfo)
	{
		_talentInfo = talentInfo;
		AddEventHandler();
		UpdateUI();
	}

	public void ClearData()
	{
		RemoveEventHandler();
	}

	private void AddEventHandler()
	{
		DBManager.inst.DB_DragonKnightDungeon.onDataUpdate += OnDungeonDataUpdated;
	}

	private void RemoveEventHandler()
	{
		DBManager.inst.DB_DragonKnightDungeon.onDataUpdate -= OnDungeonDataUpdated;
	}

	private void OnDungeonDataUpdated(DB.DragonKnightDungeonData dungeonData)
	{
		UpdateUI();
	}

	private void UpdateUI()
	{
		if (_talentInfo != null)
		{
			skillName.text = _talentInfo.LocName;
			skillHintText.text = _talentInfo.LocDescription;
			// Rebuilds the icon only when none is loaded or the loaded texture's name differs from
			// the talent image, so repeated updates do not reload it.
			if (skillTexture.mainTexture == null || skillTexture.mainTexture.name != _talentInfo.image)
			{
				BuilderFactory.Instance.HandyBuild(skillTexture, _talentInfo.imagePath);
			}
			DB.DragonKnightDungeonData dragonKnightDungeonData = DBManager.inst.DB_DragonKnightDungeon.GetDragonKnightDungeonData();
			// Without dungeon data the hint stays hidden.
			NGUITools.SetActive(skillAssignedHint.gameObject, dragonKnightDungeonData != null && dragonKnightDungeonData.IsSkillAssigned(_talentInfo.internalId));
		}
	}
}
