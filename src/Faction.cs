/// <summary>
/// Relation of a unit to the player: Self 0, Ally 1, Enemy 2.
/// </summary>
public enum Faction
{
    Self, Ally, Enemy
};
