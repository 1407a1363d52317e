using UnityEngine;

/// <summary>
/// One shop item entry of the item select panel (ItemSelect keeps them by id and destroys their
/// objects when it clears).
/// </summary>
public class ShopItemUI : MonoBehaviour
{
}
