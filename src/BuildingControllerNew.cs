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

	/// <summary>The info screen of each building type, as a dialog path.</summary>
	private static readonly Dictionary<string, string> InfoDlgs = new Dictionary<string, string>
	{
		{ "stronghold", "BuildingInfo/BuildingInfoStronghold" },
		{ "farm", "BuildingInfo/ResourceBuildingInfoDlg" },
		{ "lumber_mill", "BuildingInfo/ResourceBuildingInfoDlg" },
		{ "mine", "BuildingInfo/ResourceBuildingInfoDlg" },
		{ "house", "BuildingInfo/ResourceBuildingInfoDlg" },
		{ "storehouse", "BuildingInfo/StoreHouseBuildingInfoDlg" },
		{ "barracks", "BuildingInfo/TroopBuildingInfoDlg" },
		{ "hospital", "BuildingInfo/HospitalBuildingInfoDlg" },
		{ "walls", "BuildingInfo/WallBuildingInfoDlg" },
		{ "forge", "BuildingInfo/ForgeBuildingInfoDlg" },
		{ "dk_forge", "BuildingInfo/ForgeBuildingInfoDlg" },
		{ "university", "BuildingInfo/UniversityBuildingInfoDlg" },
		{ "marketplace", "BuildingInfo/MarketBuildingInfoDlg" },
		{ "war_rally", "BuildingInfo/WarRallyBuildingInfoDlg" },
		{ "embassy", "BuildingInfo/EmbassyBuildingInfoDlg" },
		{ "watchtower", "BuildingInfo/WatchTowerBuildingInfoDlg" },
		{ "dragon_lair", "BuildingInfo/DragonLiarBuildingInfoDlg" },
		{ "trap", "BuildingInfo/TrapBuildingInfoDlg" },
		{ "wish_well", "BuildingInfo/WishWellBuildingInfoDlg" }
	};

	private static Dictionary<string, CityCircleBtnPara> _ccbPair;

	/// <summary>
	/// The circle menu buttons the building types share, by name ("wish": open the wish well). They
	/// act on the selected building, the one whose circle is shown.
	/// </summary>
	protected static Dictionary<string, CityCircleBtnPara> CCBPair
	{
		get
		{
			if (_ccbPair == null)
			{
				_ccbPair = new Dictionary<string, CityCircleBtnPara>();
				_ccbPair.Add("info", new CityCircleBtnPara(AtlasType.Gui_2, "icon_info", "id_info", new EventDelegate(OpenInfo), true));
				_ccbPair.Add("upgrade", new CityCircleBtnPara(AtlasType.Gui_2, "icon_upgrade", "id_upgrade", new EventDelegate(OpenConstruction), true));
				_ccbPair.Add("train", new CityCircleBtnPara(AtlasType.Gui_2, "icon_train", "id_train", new EventDelegate(OpenTrainTroop), true));
				_ccbPair.Add("cancel_train", new CityCircleBtnPara(AtlasType.Gui_2, "icon_cancel", "id_cancel_train", new EventDelegate(OpenCancelTrain), true));
				_ccbPair.Add("wish", new CityCircleBtnPara(AtlasType.Gui_2, "icon_wish", "id_wish", new EventDelegate(OpenWishWell), true));
				_ccbPair.Add("armory", new CityCircleBtnPara(AtlasType.Gui_2, "icon_armory", "id_armory", new EventDelegate(OpenArmory), true));
				_ccbPair.Add("dragon_shadow", new CityCircleBtnPara(AtlasType.Gui_2, "icon_dragon_shadow", "dragon_shadow", new EventDelegate(OpenDragonPhantom), true));
			}
			return _ccbPair;
		}
	}

	private static void OpenWishWell()
	{
		UI.UIManager.inst.OpenDlg("WishWell/WishWellDlg");
	}

	private static void OpenInfo()
	{
		CityManager.BuildingItem item = mSelectedBuildingItem;
		if (item.mType == "stronghold")
		{
			UI.UIManager.inst.OpenDlg(InfoDlgs[item.mType], new BuildingInfoStronghold.Parameter { buildingItem = item });
		}
		else
		{
			UI.UIManager.inst.OpenDlg(InfoDlgs[item.mType], new BuildingInfoBaseDlg.Parameter { buildingItem = item });
		}
	}

	private static void OpenConstruction()
	{
		UI.UIManager.inst.OpenDlg("BuildingConstruction", new BuildingConstruction.Parameter { buildingId = mSelectedBuildingItem.mID });
	}

	private static void OpenTrainTroop()
	{
		UI.UIManager.inst.OpenDlg("Barracks/TrainTroopDlg", new TrainTroopDlg.Parameter { buildingId = mSelectedBuildingItem.mID });
	}

	/// <summary>The forge's armory: the hero's, or the dragon knight's at the knight's forge.</summary>
	private static void OpenArmory()
	{
		BagType bagType = mSelectedBuildingItem.mType == "dk_forge" ? BagType.DragonKnight : BagType.Hero;
		UI.UIManager.inst.OpenDlg(bagType == BagType.Hero ? "Equipment/EquipmentTreasuryDlg" : "Equipment/DragonKnightEquipmentTreasuryDialog", new EquipmentTreasuryDlg.Parameter { bagType = bagType });
	}

	private static void OpenDragonPhantom()
	{
		UI.UIManager.inst.OpenDlg("Dragon/DragonPhantomMainDlg", new DragonPhantomMainDlg.Parameter());
	}

	private static void OpenCancelTrain()
	{
		long buildingId = mSelectedBuildingItem.mID;
		CancelTrainPopup popup = PopupManager.Instance.Open<CancelTrainPopup>("CancelTrainPopup");
		popup.Initialize("training_uppercase_cancel_training", "training_cancel_training_description", "training_cancel_training_warning", "id_uppercase_yes", "id_uppercase_no", () => CityManager.inst.CancelTrain(buildingId, null), null, buildingId);
	}

	/// <summary>
	/// The buttons of the building's circle menu: the info screen (where its type has one), the
	/// upgrade, for a building that trains troops the training or, while it trains, its cancel, for a
	/// forge its armory, and for the dragon lair the dragon's phantom where it can be had. Building
	/// types add their own buttons after calling the base.
	/// </summary>
	public virtual void AddActionButton(ref List<CityCircleBtnPara> ftl)
	{
		if (InfoDlgs.ContainsKey(mBuildingItem.mType))
		{
			ftl.Add(CCBPair["info"]);
		}
		ftl.Add(CCBPair["upgrade"]);
		if (BarracksManager.Instance.GetAllUnitsCanTrain(mBuildingItem.mType).Count > 0)
		{
			long trainingJobID = CityManager.inst.GetBuildingFromID(mBuildingID).mTrainingJobID;
			ftl.Add(CCBPair[JobManager.Instance.GetUnfinishedJob(trainingJobID) != null ? "cancel_train" : "train"]);
		}
		if (mBuildingItem.mType == "forge" || mBuildingItem.mType == "dk_forge")
		{
			ftl.Add(CCBPair["armory"]);
		}
		if (mBuildingItem.mType == "dragon_lair" && DragonPhantomUtils.CheckPhantomAvailable())
		{
			ftl.Add(CCBPair["dragon_shadow"]);
		}
	}

	/// <summary>A tap selects the building and shows its circle menu, or takes the menu away when shown.</summary>
	public override void OnClick()
	{
		base.OnClick();
		OperationTrace.TraceClickCityBuilding(mBuildingItem.mType);
		CityTouchCircle.Toggle(this);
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
