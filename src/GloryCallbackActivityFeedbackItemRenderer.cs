/*
 * Fills one row of the list of players who donated points: portrait with lord-title frame, name, a
 * localized donated-points line and the total value. SetData stores the entry and updates every
 * widget from it at once.
 */
using UnityEngine;
using I2.Loc;

public class GloryCallbackActivityFeedbackItemRenderer : MonoBehaviour
{
    public UITexture playerIcon;
    public UILabel palyerName;
    public UILabel currentValue;
    public UILabel totalValue;

    private GloryCallbackActivityPayload.GloryCallbackUserFeedbackData _data;
    public void SetData(GloryCallbackActivityPayload.GloryCallbackUserFeedbackData data)
    {
        _data = data;
        UpdateUI();
    }

    private void UpdateUI()
    {
        CustomIconLoader.Instance.requestCustomIcon(playerIcon, _data.PortraitPath, _data.Icon);
        LordTitlePayload.Instance.ApplyUserAvator(playerIcon, _data.LordTitle);
        palyerName.text = _data.FullName;
        // The argument array interleaves 0 and 1 with the player's full name and active value.
        var textDevoted = Utils.XLAT("event_return_who_donated_points_status", new object[]
            {
                0,
                _data.FullName,
                1,
                _data.ActiveValue
            });
        currentValue.text = textDevoted;

        totalValue.text = _data.ActiveTotalValue.ToString();
    }

    public void Dispose()
    {

    }
}
