/*
 * Displays one resource row: the sprite name and localized name come from the resource type plus
 * "_icon" and "_name", and the amount is thousands-formatted inside an NGUI color tag. An empty
 * type leaves the row unchanged, and resName may be unassigned.
 */
using UnityEngine;

public class KingdomTreasuryItemRenderer : MonoBehaviour
{
    public UISprite resSprite;
    public UILabel resName;
    public UILabel resAmount;

    private string _resType;
    private long _resAmount;

    public void SetData(string resType, long resAmount)
    {
        _resType = resType;
        _resAmount = resAmount;

        UpdateUI();
    }

    private void UpdateUI()
    {
        if (!string.IsNullOrEmpty(_resType))
        {
            resSprite.spriteName = _resType + "_icon";
            if (resName != null)
            {
                resName.text = Utils.XLAT(_resType + "_name");
            }
            resAmount.text = "[3FC526]" + Utils.FormatThousands(_resAmount.ToString()) + "[-]";
        }
    }
}
