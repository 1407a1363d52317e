/// <summary>
/// Marks a lucky draw as a gold (paid) summon, as opposed to a free one; the draw screen's
/// summon-again button follows it.
/// </summary>
public class HeroRecruitDataGold
{
}
