/*
 * Confirmation popup for an alliance war building tile. OnShow keeps the tile from its Parameter.
 * The "no remind" button records a no-hint flag in AllianceWarPayload, keyed by the tile's
 * alliance id and building config id, then closes. Okay and close only close.
 */
using UnityEngine;
using UI;

public class AllianceWarBuildingConfirmPopup : UI.Popup
{
    public class Parameter : PopupParameter
    {
        public TileData tileData;
    }

    private TileData _tileData = null;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);

        // When the parameter is not a Parameter, _tileData keeps its earlier value (null at
        // first), and OnNoRemindClick then does nothing.
        var param = orgParam as Parameter;
        if(param != null)
        {
            _tileData = param.tileData;
        }
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
    }

    public void OnCloseClick()
    {
        UIManager.inst.ClosePopup(ID);
    }

    public void OnNoRemindClick()
    {
        if (_tileData == null)
            return;

        AllianceWarPayload.Instance.SetNoOreInfoHint(_tileData.AllianceID,
            AllianceBuildUtils.GetBuildingConfigId(_tileData));

        OnCloseClick();

    }

    public void OnOkayClick()
    {
        OnCloseClick();
    }
}
