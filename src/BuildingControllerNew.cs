using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A city building that follows its data row: CitadelSystem calls InitBuilding when it places the
/// building, OnChanged when the row changes and Dispose when it takes the building down.
/// Subclasses add what their building shows on top.
/// </summary>
public class BuildingControllerNew : BuildingController
{
	private const string UPGRADE_VFX_PATH = "Prefab/VFX/fx_jianzhushengji_small";

	private long m_Level;

	public long Level
	{
		get { return m_Level; }
	}

	public virtual void InitBuilding()
	{
		SetLevel(mBuildingItem.mLevel, false);
		if (!CitadelSystem.inst.GobBuildings.Contains(gameObject))
		{
			CitadelSystem.inst.GobBuildings.Add(gameObject);
		}
	}

	public virtual void Dispose()
	{
		CitadelSystem.inst.GobBuildings.Remove(gameObject);
		if (mSelectedBuildingController == this)
		{
			mSelectedBuildingController = null;
			mSelectedBuildingItem = null;
		}
	}

	/// <summary>Called when the building's data row has changed, e.g. after an upgrade.</summary>
	public virtual void OnChanged()
	{
		if (mBuildingItem.mLevel != m_Level)
		{
			SetLevel(mBuildingItem.mLevel, true);
		}
	}

	/// <summary>Shows the building at the given level; with loadanim an upgrade plays its effect.</summary>
	public virtual void SetLevel(long value, bool loadanim = true)
	{
		bool upgraded = value > m_Level;
		m_Level = value;
		if (loadanim && upgraded)
		{
			VfxManager.Instance.CreateAndPlay(UPGRADE_VFX_PATH, transform);
		}
	}

	/// <summary>True while the building has no job of its own running (nothing trained or built).</summary>
	public virtual bool IsIdleState()
	{
		return JobManager.Instance.GetUnfinishedJob(mBuildingItem.mTrainingJobID) == null;
	}

	private static Dictionary<string, CityCircleBtnPara> _ccbPair;

	/// <summary>
	/// The circle menu buttons the building types share, by name ("wish": open the wish well).
	/// </summary>
	protected static Dictionary<string, CityCircleBtnPara> CCBPair
	{
		get
		{
			if (_ccbPair == null)
			{
				_ccbPair = new Dictionary<string, CityCircleBtnPara>();
				_ccbPair.Add("wish", new CityCircleBtnPara(AtlasType.Gui_2, "icon_wish", "id_wish", new EventDelegate(OpenWishWell), true));
			}
			return _ccbPair;
		}
	}

	private static void OpenWishWell()
	{
		UI.UIManager.inst.OpenDlg("WishWell/WishWellDlg");
	}

	/// <summary>
	/// The buttons of the building's circle menu; the base building has none of its own, each
	/// building type adds its buttons after calling the base.
	/// </summary>
	public virtual void AddActionButton(ref List<CityCircleBtnPara> ftl)
	{
	}

	/// <summary>Reads the building's row again from the city and refreshes it.</summary>
	public void RefreshStats()
	{
		CityManager.BuildingItem item = CityManager.inst.GetBuildingFromID(mBuildingItem.mID);
		if (item != null)
		{
			mBuildingItem = item;
		}
		OnChanged();
	}
}
