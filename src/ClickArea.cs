/*
 * Names the click areas that OperationTrace reports as area_id. OperationTrace puts the Prefix
 * fields in front of a building type, menu key or source name, and sends the other fields as whole
 * strings. The fields are static readonly strings rather than constants, so callers read them from
 * this class at run time.
 */
using UnityEngine;

public static class ClickArea
{
	/// <summary>
	/// TraceClickCityBuilding joins this with a building type: a type X gives CityBuilding_X.
	/// </summary>
	public static readonly string ClickBuildingPrefix = "CityBuilding_";
	/// <summary>
	/// TraceClickCircleMenu joins this with a circle menu key in the same way.
	/// </summary>
	public static readonly string ClickCircleMenuPrefix = "CircleMenu_";
	public static readonly string ShopItemDetailPrefix = "ShopItemDetail_";
	/// <summary>
	/// TraceClickGetMoreButton joins this with the click source, but only while the IAP store is
	/// enabled.
	/// </summary>
	public static readonly string ClickGetMoreButtonPrefix = "GetMoreButton_";
	
	public static readonly string TavernWheelRewardPicked = "TavernWheelRewardPickedRank";
	
	/// <summary>
	/// The three MonthCard entries are distinct strings, so clicks on each are counted as separate
	/// areas.
	/// </summary>
	public static readonly string MonthCardOutSide = "MonthCardOutSide";
	public static readonly string MonthCardTimerCheast = "MonthCardTimerCheast";
	public static readonly string FortuneTellerOutSide = "FortuneTellerOutSide";
	public static readonly string FirstMarksmanOutSide = "FirstMarksmanOutSide";
	public static readonly string DailyRewardOutSide = "DailyRewardOutSide";
	
	/// <summary>
	/// The value is lowercase, unlike its neighbours, and it is sent as this exact text.
	/// </summary>
	public static readonly string Vip = "vip";
	public static readonly string Resource = "Resource";
	
	public static readonly string ActivityCenter = "ActivityCenter";
	public static readonly string PackageShop = "PackageShop";
	public static readonly string Item = "Item";
	public static readonly string MonthCardInFarm = "MonthCardInFarm";
	public static readonly string PlayerInformation = "PlayerInformation";
	public static readonly string SwichToKingdomMap = "SwichToKingdomMap";
	public static readonly string SwichToCity = "SwichToCity";
	public static readonly string MiniMap = "MiniMap";
	public static readonly string TempleSkill = "TempleSkill";
	public static readonly string HallOfKing = "HallOfKing";
	public static readonly string PitRank = "PitRank";
	public static readonly string PitGoBack = "PitGoBack";
	public static readonly string ChestLibrary = "ChestLibrary";
	public static readonly string PersonalChest = "PersonalChest";
	public static readonly string AllianceWarBrife = "AllianceWarBrife";
	public static readonly string PrestigeReturn = "PrestigeReturn";
	public static readonly string PrestigeCallback = "PrestigeCallback";
	public static readonly string Quest = "Quest";
	public static readonly string Alliance = "Alliance";
	public static readonly string Mail = "Mail";
	public static readonly string Talent = "Talent";
	
	/// <summary>
	/// The IAP entries have no prefix and are sent whole as the area_id.
	/// </summary>
	public static readonly string IAPRecommendPackage = "IAPRecommendPackage";
	public static readonly string IAPStore = "IAPStore";
	public static readonly string IAPDailyRecharge = "IAPDailyRecharge";
	public static readonly string IAPAnniversary = "IAPAnniversary";
	
	public static readonly string IapRebate = "IapRebate";
	public static readonly string AnniversaryTournament = "AnniversaryTournament";
	
	public static readonly string Rebate = "Rebate";
	public static readonly string Dice = "Dice";
	public static readonly string Lottery = "Lottery";
	public static readonly string FirstAnniversary = "FirstAnniversary";
	public static readonly string KingdomBuff = "KingdomBuff";
	public static readonly string Roulette = "Roulette";
	public static readonly string GroupQuest = "GroupQuest";
	
	public static readonly string QuickSearchMonster = "QuickSearchMonster";
	public static readonly string SearchCoordinate = "QuickSearchMonster";

	/// <summary>
	/// The three summon entries differ only in their suffix, so each is reported as its own area.
	/// </summary>
	public static readonly string SummonDragonPhantom_Lair = "SummonDragonPhantom_Lair";
	public static readonly string SummonDragonPhantom_March = "SummonDragonPhantom_March";
	public static readonly string SummonDragonPhantom_Mail = "SummonDragonPhantom_Mail";
}
