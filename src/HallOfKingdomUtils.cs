using UI;

/// <summary>
/// Helpers of the hall of kings.
/// </summary>
public static class HallOfKingdomUtils
{
    /// <summary>
    /// The king skill waiting for the king to pick its target on the kingdom map; null when none.
    /// </summary>
    public static KingSkillInfo PendingKingSkill { get; private set; }

    /// <summary>
    /// Starts casting a skill whose target is picked on the kingdom map ("force_teleport",
    /// "send_troop_forbidden"): the skill is kept as pending, the kingdom map is shown (behind the
    /// cloud cover when coming from another mode) and the king is told to pick the target.
    /// </summary>
    public static void CastKingSkill(KingSkillInfo skillInfo)
    {
        PendingKingSkill = skillInfo;
        if (GameEngine.Instance.CurrentGameMode != GameEngine.GameMode.PVPMode)
        {
            CitadelSystem.inst.OnLoadWorldMap();
        }
        UIManager.inst.toast.Show(Utils.XLAT("throne_king_skill_select_target"), null, 3f, false);
    }
}
