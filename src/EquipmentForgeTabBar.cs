using System;
using UnityEngine;

/// <summary>
/// The tab bar of the forge: forwards the button bar's selections to OnSelectedHandler while it
/// is enabled; SelectedIndex reads and writes the bar's index.
/// </summary>
public class EquipmentForgeTabBar : MonoBehaviour
{
    public Action<int> OnSelectedHandler;

    public UIButtonBar bar;

    void OnEnable()
    {
        bar.OnSelectedHandler += ButtonBarClickHandler;
    }

    void OnDisable()
    {
        bar.OnSelectedHandler -= ButtonBarClickHandler;
    }

    void ButtonBarClickHandler(int index)
    {
        if (null != OnSelectedHandler)
            OnSelectedHandler(index);
    }

    public int SelectedIndex
    {
        get { return bar.SelectedIndex; }
        set { bar.SelectedIndex = value; }
    }
}
