/// <summary>
/// Hero gender with Female as 0, which makes it the default.
/// </summary>
public enum HeroGender
{
    Female = 0,
    Male
}
