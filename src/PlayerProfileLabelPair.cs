/*
 * Sets the caption from a localization key with a colon added, and the value exactly as given.
 */
using UnityEngine;

public class PlayerProfileLabelPair : MonoBehaviour
{
    public UILabel nameLabel;
    public UILabel valueLabel;

    public void UpdateUI(string nameKey, string value)
    {
        nameLabel.text = Utils.XLAT(nameKey) + ":";
        valueLabel.text = value;
    }
}
