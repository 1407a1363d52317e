namespace UI
{
    /// <summary>
    /// PVPController names the paid-teleport popup as UI.ForceTeleportPopup while the popup itself
    /// is declared outside the UI namespace; this name leads to it, so UI.ForceTeleportPopup.Parameter
    /// is the popup's own parameter type.
    /// </summary>
    public class ForceTeleportPopup : global::ForceTeleportPopup
    {
    }
}
