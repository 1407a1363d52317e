/*
 * Rebuilds a grid of hero cards from a list of legend cards: each SetData call destroys the
 * previous cards, then adds one ParliamentHeroItem per card from the loaded prefab and repositions
 * the grid.
 */
using System.Collections.Generic;
using DB;
using UnityEngine;

/// <summary>
/// A row of legend cards, one ParliamentHeroItem (prefab "Prefab/UI/Common/ParliamentHeroItem")
/// per card, laid out by the grid.
/// </summary>
public class ParliamentHeroItemExtList : MonoBehaviour
{
    public UIGrid grid;

    private readonly List<ParliamentHeroItem> _items = new List<ParliamentHeroItem>();

    public void SetData(List<LegendCardData> cards)
    {
        for (int i = 0; i < _items.Count; i++)
        {
            // Unparented first because Destroy waits until the frame ends, so Reposition would
            // still lay out the old cards.
            _items[i].transform.parent = null;
            Destroy(_items[i].gameObject);
        }
        _items.Clear();
        GameObject template = AssetManager.Instance.HandyLoad("Prefab/UI/Common/ParliamentHeroItem", null) as GameObject;
        if (template == null)
            return;
        for (int i = 0; i < cards.Count; i++)
        {
            GameObject go = NGUITools.AddChild(grid.gameObject, template);
            ParliamentHeroItem item = go.GetComponent<ParliamentHeroItem>();
            item.SetData(cards[i]);
            _items.Add(item);
        }
        grid.Reposition();
    }
}
