/*
 * Fills one building row of the ore distribution list from static building config plus optional
 * live fortress or temple data. SetData gets the building's state from AllianceWarOreModel and
 * picks the ore text from the war phase and that state. It also wires the coordinate label so a
 * click passes the building's location to a callback supplied by the caller. Without live data the
 * row is greyed and its ore and coordinate labels are hidden. Dispose unhooks the click and drops
 * the references.
 */
using DB;
using I2.Loc;
using System;
using UnityEngine;

public class AllianceWarOreBuildingItem : MonoBehaviour
{
	public Action<Coordinate> CallbackCoordClick;

	public UILabel LabelName;
	public UILabel LabelState;
	public UILabel LabelSpeed;
	public UILabel LabelCoord;
	public UITexture TexBuilding;

	private AllianceWarOreModel.State state;
	/// <summary>
	/// Holds an AllianceFortressData, an AllianceTempleData or null; the model's static helpers
	/// branch on its runtime type.
	/// </summary>
	private object data;

	public void SetData(AllianceBuildingStaticInfo info, object data, Action<Coordinate> callback)
	{
		LabelName.text = Utils.XLAT(info.BuildName);
		string path = AllianceBuildUtils.GetIconPathByAllianceBuildingType(info.type);
		BuilderFactory.Instance.HandyBuild(TexBuilding, path, null, true, false, string.Empty);
		this.data = data;
		state = AllianceWarOreModel.GetBuildingState(data);
		LabelState.text = GetStateStr();
		bool hasData = data != null;
		Utils.SetActive(LabelSpeed.gameObject, hasData);
		Utils.SetActive(LabelCoord.gameObject, hasData);
		if (hasData)
		{
			var warState = ActivityManager.Intance.allianceWar.GetAllianceWarState();
			// While preparing, and outside a fight, only the ore count is shown; during a fight
			// the count also carries its loss rate.
			if (warState == AllianceWarActivityData.AllianceWarState.Preparing)
			{
				LabelSpeed.text = AllianceWarOreModel.GetBuildingCurrentOre(data).ToString();
			}
			else
			{
				if (state == AllianceWarOreModel.State.Fight || state == AllianceWarOreModel.State.SelfFight)
				{
					LabelSpeed.text = GetLostSpeedStr();
				}
				else
				{
					LabelSpeed.text = AllianceWarOreModel.GetBuildingCurrentOre(data).ToString();
				}
			}
			LabelCoord.text = AllianceWarOreModel.GetBuildingLocation(data).ToString();
			GreyUtility.Normal(TexBuilding.gameObject);
			CallbackCoordClick = callback;
			UIEventListener.Get(LabelCoord.gameObject).onClick = OnCoordClick;
		}
		else
		{
			GreyUtility.Grey(TexBuilding.gameObject);
			// The click handler stays attached, but with no callback a click does nothing.
			CallbackCoordClick = null;
			UIEventListener.Get(LabelCoord.gameObject).onClick = OnCoordClick;
		}
	}
	public void Dispose()
	{
		UIEventListener.Get(LabelCoord.gameObject).onClick = null;
		CallbackCoordClick = null;
		data = null;
	}

	private void OnCoordClick(GameObject go)
	{
		Coordinate coord = AllianceWarOreModel.GetBuildingLocation(data);
		if (CallbackCoordClick != null)
		{
			CallbackCoordClick(coord);
		}
	}
	private string GetStateStr()
	{
		switch (state)
		{
			case AllianceWarOreModel.State.Fight:
				return Utils.XLAT("alliance_war_plundering_name");
			case AllianceWarOreModel.State.SelfFight:
				return Utils.XLAT("alliance_war_this_plundering_name");
			case AllianceWarOreModel.State.Uncompleted:
				return Utils.XLAT("alliance_fort_status_unfinished");
			case AllianceWarOreModel.State.NotConstruct:
				return Utils.XLAT("alliance_fort_status_not_built");
			case AllianceWarOreModel.State.Constructing:
				return Utils.XLAT("alliance_fort_status_under_construction");
			case AllianceWarOreModel.State.Constructed:
				return Utils.XLAT("alliance_war_built_name");
		}
		// Reached only for an enum value outside the six listed.
		return string.Empty;
	}
	/// <summary>
	/// With ore 500, loss 20 and a configured frequency of 10, yields 500, a line break, then
	/// (-20/10 followed by the localized id_sec text and a closing parenthesis.
	/// </summary>
	private string GetLostSpeedStr()
	{
		long curOre = AllianceWarOreModel.GetBuildingCurrentOre(data);
		long speed = AllianceWarOreModel.GetBuildingOreLostSpeed(data);
        string acrFreq = ConfigManager.inst.DB_GameConfig.GetStringValue("alliance_warfare_ore_robbing_frequency", string.Empty);
        return string.Format("{0}\n(-{1}/{2}{3})", curOre.ToString(), speed.ToString(), acrFreq, Utils.XLAT("id_sec"));
	}
}
