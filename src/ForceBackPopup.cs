/*
 * Popup that sets a static flag while it is open. On Okay it sends City:replace, and when the
 * reply arrives it closes itself and marks a Lite restart.
 */
using UI;

public class ForceBackPopup : Popup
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
            GameEngine.Instance.MarkRestartGame(GameEngine.LoadMode.Lite);
        });
    }
}
