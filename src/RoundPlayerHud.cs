using UnityEngine;

/// <summary>
/// The bar over a player in the battle scene (made from the scene's PlayerHudPrefab by
/// BattleScenePlot): its health, and the last change to it.
/// </summary>
public class RoundPlayerHud : MonoBehaviour
{
    public UIProgressBar healthBar;

    public UILabel valueLabel;

    public void SetHealth(int health, int maxHealth)
    {
        if (healthBar != null)
        {
            healthBar.value = maxHealth > 0 ? Mathf.Clamp01((float)health / maxHealth) : 0f;
        }
    }

    /// <summary>
    /// Shows the change: "-120" for damage, "+80" for a heal.
    /// </summary>
    public void ShowValue(int value)
    {
        if (valueLabel != null)
        {
            valueLabel.text = value > 0 ? "+" + value : value.ToString();
        }
    }
}
