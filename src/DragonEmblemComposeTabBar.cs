/*
 * Relays UIButtonBar selections to OnSelectedHandler while enabled, and exposes the bar's selected
 * index.
 */
using System;
using UnityEngine;

public class DragonEmblemComposeTabBar : MonoBehaviour
{
    public UIButtonBar bar;

    public System.Action<int> OnSelectedHandler;

    void OnEnable()
    {
        // Subscribed on enable and removed on disable, so a disabled tab bar relays no selections.
        bar.OnSelectedHandler += ButtonBarClickHandler;
    }

    void OnDisable()
    {
        bar.OnSelectedHandler -= ButtonBarClickHandler;
    }

    void ButtonBarClickHandler(int index)
    {
        if(OnSelectedHandler!=null)
        {
            OnSelectedHandler(index);
        }
    }

    public int SelectedIndex
    {
        get
        {
            return bar.SelectedIndex;
        }
        set
        {
            bar.SelectedIndex = value;
        }
    }
}
