/*
 * One toggle row in the notification settings: a click flips Selected, which swaps the selected
 * and normal sprites, and saves the new state for this row's type.
 */
using UnityEngine;

public class NotificationSettingItem : MonoBehaviour
{
    public UILabel title;
    public UILabel desc;
    public UISprite selectedImg;
    public UISprite normalImg;

    /// <summary>
    /// Not serialized by Unity, so it must be set in code.
    /// </summary>
    [System.NonSerialized]
    public int type;
    private bool _selected = false;

    public bool Selected
    {
        get { return _selected; }
        set
        {
            if (_selected != value)
            {
                _selected = value;
                NGUITools.SetActive(selectedImg.gameObject, _selected);
                NGUITools.SetActive(normalImg.gameObject, !_selected);
            }
        }
    }

    public void OnClickHandler()
    {
        Selected = !Selected;

        NotificationManager.Instance.SaveSetting(type, Selected);
    }
}
