using UnityEngine;

/// <summary>
/// The Merlin tower's HUD while the player is on a tower floor.
/// </summary>
public class MerlinFloorHud : MonoBehaviour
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
