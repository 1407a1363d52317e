/// <summary>
/// Members are numbered by declaration order, so inserting one shifts the values of everything
/// after it.
/// </summary>
public enum TeleportMode
{
	ADVANCE_TELEPORT,		// 联盟副本系统传送
	ALLIANCE_TELEPORT,		// 联盟传送
	BEGINNER_TELEPORT,		// 新人传送
	PLACE_FORTRESS,			// 要塞
	PLACE_WAREHOUSE,		// 仓库
	PLACE_FARM,				// 农田
	PLACE_SAWMILL,			// 伐木场
	PLACE_MINE,				// 矿场
	PLACE_HOUSE,			// 住房
	PLACE_PORTAL,			// 联盟传送门
	PLACE_HOSPITAL,			// 联盟医院
	PLACE_DRAGON_ALTAR,		// 龙之祭坛
	PLACE_WORLD_BOSS,		// 世界BOSS
	PLACE_VALHALLA,			// 英灵殿
	WORLD_TELEPORT,			// 大世界传送门
	/// <summary>
	/// Moving back to the original world only works while the return route is open.
	/// </summary>
	KINGDOM_TELEPORT_BACK,	// 城内传送回原世界（必须开放才能传送到原来世界）
    FORTRESS_TELEPORT,      // 到要塞统一走这个
    ENTER_PIT_TELEPORT,     // 入坑传送
    LEAVE_PIT_TELEPORT,     // 出坑传送
    ADVANCE_PIT_TELEPORT,   // 深度传送
    ALLIANCE_WAR_ENTER_TELEPORT,	//联盟战传送进入
    ALLIANCE_WAR_TELEPORT,	//联盟战里面的传送
    ALLIANCE_WAR_BACK_TELEPORT, //联盟战传送回坛子
};
