/*
 * A yes/no popup with three colour layouts. OnOpen stores the Parameter, and UpdateUI activates
 * only the root that matches its style. UpdateUI then writes the same yes and no texts into every
 * label of the two arrays, so whichever layout is visible shows them. OnYes and OnNo run their
 * callback, if one is set, and then close the popup by ID through the UI manager.
 */
using System;
using UI;
using UnityEngine;

public class MessageBoxWith2Buttons : UI.Popup
{
    /// <summary>
    /// Each value selects which of the three roots UpdateUI shows; a value that matches none leaves
    /// all three hidden.
    /// </summary>
    public enum Style
    {
        BlueRed = 0,
        BlueGreen = 1,
        RedBlue = 2,
    }

    #region Parameter
    public class Parameter : PopupParameter
    {
        public string title;
        public string content;

        public string yes;
        public string no;

        public System.Action yesCallback;
        public System.Action noCallback;

        public Style style;
    }
    #endregion


    [SerializeField]
    private UILabel m_TitleLabel;
    [SerializeField]
    private UILabel m_ContentLabel;
    [SerializeField]
    private UILabel[] _allYesLabel;
    [SerializeField]
    private UILabel[] _allNoLabel;

    [SerializeField]
    private GameObject _rootBlueRed;
    [SerializeField]
    private GameObject _rootBlueGreen;
    [SerializeField]
    private GameObject _rootRedBlue;



    private Parameter m_Parameter = null;

    #region UI.Popup implements
    /// <summary>
    /// Data arrives on open here, not on show as in the other message boxes, and UpdateUI needs
    /// m_Parameter to be set first.
    /// </summary>
    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);

        m_Parameter = orgParam as Parameter;
        UpdateUI();
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);        
    }
    #endregion

    void UpdateUI()
    {
        // Unity's object truth check skips a root that is unassigned instead of throwing.
        if (_rootBlueRed)
        {
            _rootBlueRed.gameObject.SetActive(m_Parameter.style == Style.BlueRed);
        }
        if (_rootBlueGreen)
        {
            _rootBlueGreen.gameObject.SetActive(m_Parameter.style == Style.BlueGreen);
        }
        if (_rootRedBlue)
        {
            _rootRedBlue.gameObject.SetActive(m_Parameter.style == Style.RedBlue);
        }

        m_TitleLabel.text = m_Parameter.title;
        m_ContentLabel.text = m_Parameter.content;

        // A null array is skipped; otherwise every label in it receives the same text.
        if (_allYesLabel != null)
        {
            foreach (var x in _allYesLabel)
            {
                x.text = m_Parameter.yes;
            }
        }
        if (_allNoLabel != null)
        {
            foreach (var x in _allNoLabel)
            {
                x.text = m_Parameter.no;
            }
        }
    }

    public void OnYes()
    {
        if(m_Parameter.yesCallback != null)
        {
            m_Parameter.yesCallback();
        }
        // Calls the parameterless overload below, not the inherited OnClose that takes a
        // UIParameter.
        OnClose();
    }

    public void OnNo()
    {
        if(m_Parameter.noCallback != null)
        {
            m_Parameter.noCallback();
        }
        OnClose();
    }

    public void OnClose()
    {
        UIManager.inst.ClosePopup(ID);
    }
}
