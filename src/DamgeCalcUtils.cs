using UnityEngine;

/// <summary>
/// The damage and heal formulas of the dragon knight battles. Damage comes back negative and heals
/// positive, so the value can be added to the target's health as it is (RoundPlayer.SetHurt).
/// </summary>
public static class DamgeCalcUtils
{
    /// <summary>
    /// A physical hit: the scaled damage less the target's defence, at least 1.
    /// </summary>
    public static int CalcPhysicsDamge(int damge, int defense, double coefficient)
    {
        int value = Mathf.CeilToInt((float)(damge * coefficient)) - defense;
        return -Mathf.Max(1, value);
    }

    /// <summary>
    /// A magic hit ignores defence.
    /// </summary>
    public static int CalcSpellDamge(int magicDamge, double coefficient)
    {
        return -Mathf.Max(0, Mathf.CeilToInt((float)(magicDamge * coefficient)));
    }

    public static int CalcSpellHeal(int magicDamge, double coefficient)
    {
        return Mathf.Max(0, Mathf.CeilToInt((float)(magicDamge * coefficient)));
    }
}
