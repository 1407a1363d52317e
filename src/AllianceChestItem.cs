using UnityEngine;

/// <summary>
/// One chest row of the gift chest dialog's pages: the chest's name, a line about it and, where the
/// page allows it, a button (send or open).
/// </summary>
public class AllianceChestItem : MonoBehaviour
{
    public UILabel mName;
    public UILabel mInfo;
    public GameObject mButton;

    private System.Action _onPressed;

    public void SetDetails(string chestName, string info, System.Action onPressed)
    {
        mName.text = chestName;
        mInfo.text = info;
        _onPressed = onPressed;
        mButton.SetActive(onPressed != null);
    }

    public void OnButtonPressed()
    {
        if (_onPressed != null)
            _onPressed();
    }
}
