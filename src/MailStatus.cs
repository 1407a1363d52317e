/*
 * Two mail enums: MailStatus for a mail's state and MailType for its kind. MailType mixes members
 * that take their value implicitly, one above the member before, with members given explicit
 * values, so declaration order and value order differ in several places. The in-code note near the
 * 55 range asks that the numbers never change, so each value acts as a fixed code.
 */
using UnityEngine;
/// <summary>
/// STATUS_NORMAL    正常
/// STATUS_OPEN 打开
/// STATUS_DELETE 删除
/// </summary>

public enum MailStatus{
	/// <summary>
	/// Implicitly 0, 1 and 2 in declaration order; reordering these members changes their integer
	/// values.
	/// </summary>
	STATUS_NORMAL,
	STATUS_OPEN,
	STATUS_DELETE,
}

/// <summary>
/// Inserting or moving a member inside an implicit run shifts every later code in that run; the
/// opening run counts from MAIL_TYPE_NORMAL at 0 without a break.
/// </summary>
public enum MailType{
	MAIL_TYPE_NORMAL,
	MAIL_TYPE_PVP_BATTLE_REPORT,
	MAIL_TYPE_PVP_SCOUT_REPORT,
	MAIL_TYPE_PVP_BE_SCOUTED_REPORT,
	MAIL_TYPE_PVP_BE_RALLIED,
	MAIL_TYPE_PVP_RALLY_CANCEL,
	MAIL_TYPE_PVP_ENCAMP_BACK,
	MAIL_TYPE_RALLY_BATTLE_REPORT,
	MAIL_TYPE_PVE_BATTLE_REPORT,
	MAIL_TYPE_GATHERING_REPORT,
	MAIL_TYPE_SYSTEM_NOTICE,
	MAIL_TYPE_SYSTEM_FIRST_BLOOD,
	MAIL_TYPE_ALLIANCE_REINFORCE_ARRIVED,
    MAIL_TYPE_ALLIANCE_REINFORCE_LEFT,
    MAIL_TYPE_ALLIANCE_TRADE_ARRIVED,
    MAIL_TYPE_ALLIANCE_REFUSE,
    MAIL_TYPE_ALLIANCE_KICKOUT,
    MAIL_TYPE_ALLIANCE_DONATION,
    MAIL_TYPE_ALLIANCE_TELEPORT,
    MAIL_TYPE_ALLIANCE_CANCEL_RALLY,
    MAIL_TYPE_GVE_BATTLE_REPORT,
	MAIL_TYPE_GVE_REWARDS_REPORT,        // 21
    MAIL_TYPE_SYSTEM_INTEGRAL_REWARD,
    MAIL_TYPE_ALLIANCE_HIGHLORD,
    MAIL_TYPE_SYSTEM_FRESHER_ITEMS,
    MAIL_TYPE_ALLIANCE_FIRST_JOIN,
    MAIL_TYPE_DISASTROUS_REPORT,        //26
    MAIL_TYPE_ALLIANCE_GVE_CANCEL_RALLY,        //27
    MAIL_TYPE_PVE_MISS_TARGET,          //28
    MAIL_TYPE_GVE_MISS_TARGET,          //29
    MAIL_TYPE_ALLIANCE_PAYMENT_PACKAGE,     //30    惊喜礼包_再来一份
    MAIL_TYPE_SYSTEM_VIP_TRY,       //31            VIP 有礼_系统推送
    MAIL_TYPE_ALLIANCE_SYS_INVITE_TELEPORT,     //32
    MAIL_TYPE_SYSTEM_VERSION,       //33            版本更新
    MAIL_TYPE_ALLIANCE_KNIGHT_OPEN,     //34 联盟骑士功能开启
    MAIL_TYPE_SYSTEM_KNIGHT_STAGE_REWARD,   //35 骑士闯关奖励
    MAIL_TYPE_SYSTEM_KNIGHT_PERSON_RANK,    //36 个人功勋排行奖励
    MAIL_TYPE_SYSTEM_KNIGHT_ALLIANCE_RANK,  //37 联盟功勋排行奖励
    MAIL_TYPE_KNIGHT_REPORT,            //38 骑士战报
    MAIL_TYPE_SYSTEM_NOTICE_MULTI_LANG,     //39 系统公告（多语言）
    MAIL_TYPE_VISIT_NPC_REPORT,         //40 拜访活动战报
    MAIL_TYPE_VISIT_NPC_MISS_TARGET,    //41 拜访活动没有命中
    MAIL_TYPE_ALLIANCE_HOSPITAL_DEMOLISH,   //42 联盟医院拆除
    MAIL_TYPE_ALLIANCE_HOSPITAL_DISAPPEAR, //43 联盟医院消失
    MAIL_TYPE_RAB_BATTLE_REPORT,      //44 战胜野蛮人战报
    MAIL_TYPE_RAB_MISS_TARGET,        //45野蛮人战未命中
    MAIL_TYPE_SYSTEM_ALLIANCE_BOSS_REWARD, //46 联盟boss活动奖励邮件
    /// <summary>
    /// Implicitly 47, one past the 46 above, and the last member of the opening run.
    /// </summary>
    MAIL_TYPE_ALLIANCE_BOSS_FINISH,       //联盟boss完成邮件
	/// <summary>
	/// Explicit 60 is declared before smaller values; the next line drops back to 49, so
	/// declaration order stops following value order.
	/// </summary>
	MAIL_TYPE_KINGDOM_BOSS_BATTLE_REPORT = 60,		//60
    MAIL_TYPE_REBATE_BY_RECHARGE = 49,       // 49
    MAIL_TYPE_LOSE_REWARDS,       // 50
    MAIL_TYPE_SYSTEM_SIMPLE_PAYMENT_RETURN_REWARD,      // 51 小额首冲
    /// <summary>
    /// Explicit 59, then 53 on the next line; 52 and 54 have no member.
    /// </summary>
    MAIL_TYPE_FESTIVAL_EVENT_REPORT = 59,    //59 节日活动战报
    MAIL_TYPE_DRAGON_ALTER_RESULT = 53,      //53 领主祭坛结果

    MAIL_TYPE_SYSTEM_PAYMENT_PACKAGE_SUCCESS = 55,      //主动点金手

    //55以下是新加的邮件问题必须要客户端改，这个号目前是移至客户端其他地方但是对应的号码必须不能变
	MAIL_TYPE_SYSTEM_PAYMENT_GOLD_SUCCESS = 56,      //亿金超值礼
    /// <summary>
    /// Implicitly 57, one past the explicit 56; 58 has no member.
    /// </summary>
    MAIL_TYPE_SYSTEM_EXCALIBUR_RECEIVE,		//57 #圣剑领取
    
    /// 神器事件邮件
    MAIL_TYPE_SYSTEM_ARTIFACT_DROP = 66,  // 神器掉落， 战胜世界守卫者后给与对应的神器掉落

    /// <summary>
    /// Explicit 63, so the two auction members below fall on 64 and 65, just under the 66 set on
    /// the artifact drop member.
    /// </summary>
    MAIL_TYPE_SYSTEM_EXCALIBUR_DISAPPEAR = 63,		//63 #圣剑消失

    MAIL_TYPE_SYSTEM_AUCTION_NORMAL,		//64 #拍卖
    MAIL_TYPE_SYSTEM_AUCTION_HIDDEN,		//65 #隐秘拍卖

    /// <summary>
    /// Explicit 67; the three members after it become 68, 69 and 70, and the next explicit value
    /// skips to 73.
    /// </summary>
    MAIL_TYPE_DIG_TREASURE_COMPLETE = 67, //宝藏寻寻乐完成
    MAIL_TYPE_SYSTEM_RECOMMEND_ALLIANCE,    //联盟推荐
    MAIL_TYPE_SYSTEM_USER_SENT_ATTACHMENT, // 玩家发送附件并给予奖励
    MAIL_TYPE_SYSTEM_DUNGEON_RANKING_REWARD,    //地宫排行榜邮件 
    MAIL_TYPE_SYSTEM_DK_ARENA_RANKING_REWARD = 73,   //龙骑士竞技场排行榜邮件
    // C56上架
    MAIL_TYPE_SYSTEM_PAYMENT_DAILY_PACKAGE_WITH_SUBSCRIPTION_SUCCESS = 74,  // 每日礼包购买成功（订阅用户）
    MAIL_TYPE_SYSTEM_PAYMENT_DAILY_PACKAGE_NO_SUBSCRIPTION_SUCCESS = 75,    // 每日礼包购买成功（非订阅用户）
	// C58上架
    MAIL_TYPE_SYSTEM_ANNIVERSARY_END = 76,  // 周年庆结束
    MAIL_TYPE_SYSTEM_ANNIVERSARY_WORSHIPPED_REWARD = 77,  // 周年庆官方活动结束
    MAIL_TYPE_SYSTEM_ANNIVERSARY_KINGS_REWARD = 78,  // Annial party kings competition rewards mail
    MAIL_TYPE_SYSTEM_ANNIVERSARY_START = 79,    // 周年庆开始
    // C59上架
    MAIL_TYPE_SYSTEM_ABYSS_RESULT_NOTICE = 80,	//领主深渊功勋发放邮件
    MAIL_TYPE_SYSTEM_TRADING_HALL_NOTIFY = 81,
    MAIL_TYPE_SYSTEM_ANNIVERSARY_KINGS_START = 82, //Annial party kings activity start notification
    MAIL_TYPE_SYSTEM_ANNIVERSARY_COUNTDOWN_REWARD = 83, //Annial party countdown reward notification
    MAIL_TYPE_WORLD_BOSS_START = 84,  // 世界BOSS开始通知
    MAIL_TYPE_WORLD_BOSS_END = 85,   // 世界BOSS结束通知
    MAIL_TYPE_WORLD_BOSS_KILLED = 86, // 世界BOSS击杀通知
    MAIL_TYPE_WORLD_BOSS_KILL_REWARD = 87, //世界BOSS击杀参与奖励通知
    MAIL_TYPE_SYSTEM_TRADING_HALL_EXPIRE = 88,  // 交易行已过期邮件提醒
    MAIL_TYPE_SYSTEM_WONDER_DISMISS = 89,  // 回城的援军发送此邮件
    MAIL_TYPE_MERLIN_TRIALS_MYSTERY_SHOP_BUY = 90,  // 梅林商店购买邮件

    /// <summary>
    /// Codes jump from 90 to 100 here, and every member from this point on sets its value
    /// explicitly.
    /// </summary>
    MAIL_TYPE_ALLIANCE_AC_NOTICE = 100,  // 联盟顶掉地图的资源 短信通知
    MAIL_TYPE_ALLIANCE_AC_REWARD = 101,  // 联盟顶掉地图的资源 实物奖励短信通知
    //C6 梅林塔
    MAIL_TYPE_MERLIN_TOWER_GATHER_DEFEND_LOSE = 102,  // 问月梅林塔事件，集结扣除资源
    MAIL_TYPE_MERLIN_TOWER_GATHER = 103,  // 问月梅林塔事件, 进入集结
    MAIL_TYPE_MERLIN_TOWER_STEP_OUT = 104,		// 问月梅林塔事件, 踩踏小怪 或者爆炸
    
    MAIL_TYPE_ALLIANCE_SACRIFICE_COMPLATE = 105,		// 封禁了所有人 专用
    MAIL_TYPE_ALLIANCE_SACRIFICE_FAILED = 106,		// 封禁了所有人 专用

    MAIL_TYPE_PVP_SUPER_DEFEND = 107,		// 超级怪集结
    //客户端计算资源用
    MAIL_TYPE_PERSONAL_ACHIEVEMENT_REWARD = 108,	//个人成就奖励
    MAIL_TYPE_ALLIANCE_ACHIEVEMENT_REWARD = 109,	//联盟成就奖励
    MAIL_TYPE_VALHALLA_ALLIANCE_CELEBRATION = 110,	//英灵殿内有成员，联盟成员内庆贺

    //超级怪key-user
    MAIL_TYPE_KINGDOM_TASK_REPORT = 115,

    /// <summary>
    /// 111 to 114 are declared after 115, another place where declaration order and value order
    /// differ.
    /// </summary>
    MAIL_TYPE_PVP_SUPER_RALLY_CANCEL = 111,
    MAIL_TYPE_PVP_BE_SUPER_RALLIED = 112,
    MAIL_TYPE_ALLIANCE_CANCEL_SUPER_RALLY = 113,
    MAIL_TYPE_SUPER_RALLY_BATTLE_REPORT = 114,

    MAIL_TYPE_WONDER_ADD_TROOPS_STATIONED = 121,    // 许愿池增兵驻扎邮件
    MAIL_TYPE_WONDER_ADD_TROOPS_THRONE_LOST = 122,  // 许愿池增兵，宝座丢失邮件

    MAIL_TYPE_WORLD_BOSS_NOT_KILLED = 123,          // 世界BOSS没击杀邮件

    MAIL_TYPE_DRAGON_PHANTOM_EXPIRED = 124,         // 龙之幻境过期

    MAIL_TYPE_WORLD_BOSS_RANK_REWARD = 126,          // 世界BOSS击杀参与奖励通知

    MAIL_TYPE_ACCOUNT_MIGRATE = 127,          //账号迁移

	MAIL_TYPE_SYSTEM_CHAPEL_SPIRIT = 128,	//联盟战事，邪恶教堂击杀怪物给玩家奖励精神

    /// <summary>
    /// 999 stands far from the rest, which all lie between 0 and 128.
    /// </summary>
    MAIL_TYPE_ANNI_BATTLE_REPORT = 999,			//采集山谷战斗邮件
}
