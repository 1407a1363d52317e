/*
 * A popup whose OK button runs the callback received in its Parameter on show, then closes the
 * popup by its ID through the UI manager.
 */
using System;
using UI;
using UnityEngine;

public class DevourLegendPopup : UI.Popup
{
    public System.Action onOK;
    public class Parameter : PopupParameter
    {
        public System.Action OkayCallback;
    }

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        // OnShow expects a Parameter; any other argument makes this cast null, and reading
        // OkayCallback then throws.
        Parameter param = orgParam as Parameter;
        onOK = param.OkayCallback;
    }

    public void OnOkayPressed()
    {
        if (onOK != null)
        {
            onOK();
        }
        OnClosePressed();
    }

    public void OnClosePressed()
    {
        UIManager.inst.ClosePopup(ID);
    }
}
