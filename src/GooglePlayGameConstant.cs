/// <summary>
/// String IDs for one Google Play Games achievement and two leaderboards, kept as constants.
/// </summary>
public static class GooglePlayGameConstant
{
    public const string achievement_land_of_plenty_ = "ACHIEVEMENT_ID_PLACEHOLDER";
    public const string leaderboard_alliance_kiis = "LEADERBOARD_ID_PLACEHOLDER_1";
    public const string leaderboard_alliance_power = "LEADERBOARD_ID_PLACEHOLDER_2";   
}
