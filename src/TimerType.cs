/// <summary>
/// Timer categories with explicit, consecutive codes from TIMER_NONE at 0 to TIMER_DK_FORGE at 28,
/// with no gaps; a new member keeps the sequence unbroken and existing codes fixed only if it takes
/// the next value, 29.
/// </summary>
public enum TimerType
{
	TIMER_NONE = 0,
	TIMER_CONSTRUCT = 1,
	TIMER_UPGRADE = 2,
	TIMER_DESTRUCT = 3,
	TIMER_TRAIN = 4,
	TIMER_UPGRADE_TROOPS = 5,
	TIMER_TRAP_BUILD = 6,
    TIMER_MARCH = 7,
    TIMER_ENCAMPING = 8,
    TIMER_GATHER = 9,
    TIMER_RETURN_HOME = 10,
	TIMER_QUEST = 11,
	TIMER_CRAFTING = 12,
    TIMER_PVE = 13,
    TIMER_PVPMarch = 14,
	TIMER_RESEARCH = 15,
	TIMER_PEACE_SHIELD = 16,
	TIMER_ANTI_SCOUT = 17,
	TIMER_FAKE_ARMY = 18,
    TIMER_GATHER_SPEED_UP = 19,
	TIMER_TIMER_QUEST_REFRESH = 20,
	TIMER_MARCH_SIZE = 21,
	TIMER_HERO_XP_BOOST = 22,
	TIMER_CONSTRUCTION_BOOST = 23,
	TIMER_TRAINING_BOOST = 24,
	TIMER_RESEARCH_BOOST = 25,
	TIMER_HEAL = 26,
    TIMER_FORGE = 27,
    TIMER_DK_FORGE = 28,
}
