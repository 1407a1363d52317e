using UI;

/// <summary>
/// The popup that explains the kingdom map; it is shown on the first visit and from the tile info
/// button, and only closes again.
/// </summary>
public class InfoKingdom : Popup
{
    public new class Parameter : PopupParameter
    {
    }

    public void OnCloseButtonClick()
    {
        UIManager.inst.ClosePopup(ID);
    }
}
