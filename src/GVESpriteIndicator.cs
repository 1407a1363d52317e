/*
 * A sprite indicator whose tile update has an empty body.
 */
using UnityEngine;

public class GVESpriteIndicator : SpriteIndicator
{
    public override void UpdateUI(TileData tile)
    {
    }
}
