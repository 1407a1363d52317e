using UI;

/// <summary>
/// The dialog where the player picks the troops of a march before sending it. The callers open it
/// by name with a Parameter saying where the march goes and what it does there.
/// </summary>
public class MarchAllocDlg : Dialog
{
	/// <summary>
	/// What the march does at its target.
	/// </summary>
	public enum MarchType
	{
		cityAttack,
		encampAttack,
		digAttack,
		gatherAttack,
		monsterAttack,
		miniWonderAttack,
		wonderAttack,
		worldBossAttack,
		fortressAttack,
		templeAttack,
		gather,
		dig,
		encamp,
		reinforce,
		startRally,
		startRabRally,
		wonderOccupy,
		wonderReinforce,
		wonderAddTroop,
		wonderTowerAddTroop,
		fortressReinforce,
		templeReinforce,
		allianceCityBuild,
		allianceStrongholdBuild,
		allianceStrongholdReinforce,
		allianceFortressAddTroop,
		allianceTempleAddTroop,
		allianceHospitalAddTroop,
		alliancePortalAddTroop,
		allianceWareHouseAddTroop,
		allianceSuperMineAddTroop,
		allianceValhallaAddTroop
	}

	public class Parameter : DialogParameter
	{
		public Coordinate location;
		public MarchType marchType;
		/// <summary>
		/// The energy the march costs; 0 for none.
		/// </summary>
		public int energyCost;
		/// <summary>
		/// The troops the target can still take; -1 for no limit.
		/// </summary>
		public long desTroopCount = -1;
		/// <summary>
		/// The rally the march joins, for a rally reinforcement.
		/// </summary>
		public long rallyId;
		/// <summary>
		/// The player and the city the march reinforces.
		/// </summary>
		public long targetUid;
		public long targetCityId;
		/// <summary>
		/// A march of the alliance war (cross-kingdom) instead of the home kingdom.
		/// </summary>
		public bool isAcMarch;
	}
}
