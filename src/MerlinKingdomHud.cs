using UnityEngine;

/// <summary>
/// The Merlin tower's HUD while the player is in the tower's kingdom view.
/// </summary>
public class MerlinKingdomHud : MonoBehaviour
{
    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
