/*
 * Popup that sets a static flag while open and sends City:replace on Okay. When the reply arrives
 * it closes and marks a Lite restart only when AllianceWarPayload.IsPlayerCurrentJoined(0) is
 * true.
 */
using UI;

public class RebuildPopup : Popup
{
    public static bool IsRunning = false;
    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
        IsRunning = true;
    }
    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
        IsRunning = false;
    }

    public void OnOkayPressed()
    {
        MessageHub.inst.GetPortByAction("City:replace").SendRequest(null, (bool ret, object data) =>
        {
            UIManager.inst.ClosePopup(ID);

            if (AllianceWarPayload.Instance.IsPlayerCurrentJoined(0))
            {
                GameEngine.Instance.MarkRestartGame(GameEngine.LoadMode.Lite);
            }
        });
    }
}
