/// <summary>
/// The battle attributes of a config row of a dungeon fighter (a knight level, a monster).
/// </summary>
public class DragonKnightBattleAttributes
{
	[Config(Name = "health")]
	public int health;

	[Config(Name = "mana")]
	public int mana;

	[Config(Name = "damage")]
	public int damage;

	[Config(Name = "magic_damage")]
	public int magicDamage;

	[Config(Name = "defense")]
	public int defense;
}
