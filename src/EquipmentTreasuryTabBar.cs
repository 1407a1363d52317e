/*
 * Forwards the button bar's selections to OnSelectedHandler, subscribing in OnEnable and
 * unsubscribing in OnDisable so a re-enabled bar never adds a second subscription. SelectedIndex
 * reads and writes the bar's index directly.
 */
using System;
using UnityEngine;

/// <summary>
/// Usage:
/// Buttonbar for Equipment Dlg.
/// </summary>
public class EquipmentTreasuryTabBar : MonoBehaviour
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
        // A selection made while no handler is set is dropped.
        if (null != OnSelectedHandler)
        {
            OnSelectedHandler(index);
        }
            
    }

    public int SelectedIndex
    {
        get
        {
            return this.bar.SelectedIndex;
        }
        set
        {
            this.bar.SelectedIndex = value;
        }
    }
}
