/// <summary>
/// Mail categories with explicit values 0 to 6.
/// </summary>
public enum MailCategory
{
    Message         = 0,
    BattleReport    = 1,
    Alliance        = 2,
    System          = 3,
    Report          = 4,
    Favorite        = 5,
    Mod             = 6
}
