/*
 * One building rename row: it shows the configured building label and, when editable, an input
 * prefilled with the stored name, and it tracks whether the edit differs from that name and
 * whether it is valid. The input validator blocks typing once the trimmed text reaches 10 UTF-8
 * bytes, and UpdateState accepts the row when it is unchanged or when the sanitized name is 1 to
 * 10 bytes. DoModify runs the callback passed to SetData only when the row is both valid and
 * changed.
 */
using System;
using UnityEngine;

public class AllianceChangeFortressItemRenderer : MonoBehaviour
{
    public UILabel m_NameLabel;
	public UIInput m_NameInput;
    public UISprite m_NameStatus;
    public UISprite m_NameGrey;
    bool m_IsOkay;
    
    protected string m_configName;
    protected string m_previousName;
    protected bool m_editable;

    Action m_modifyAction;
    bool m_changed;

    public void SetData(string configName, string name, bool editable, Action action)
	{
        // The validator is attached before UpdateUI writes the stored name into the input.
        m_NameInput.onValidate = OnInputValidator;
        m_configName = configName;
		m_previousName = name == null ? string.Empty : name;
        m_editable = editable;
        m_modifyAction = action;
		UpdateUI ();
    }

	/// <summary>
	/// The text is checked before the new character is added, so at 9 bytes one more character is
	/// still accepted and the total can pass 10; UpdateState then shows the red cross. Returning
	/// '\0' rejects the character.
	/// </summary>
	public static char OnInputValidator(string text, int charIndex, char addedChar)
	{
        text = text.Trim();
        var byteArray = System.Text.Encoding.UTF8.GetBytes (text);
        if (byteArray.Length >= 10)
        {
            return '\0';
        }
		return addedChar;
	}

    /// <summary>
    /// m_changed only ever goes from false to true: once an edit has differed, restoring the old
    /// text keeps it true for the life of this row, and the header replaces all rows on each
    /// rebuild.
    /// </summary>
    public void OnNameInputChanged(){
        if (!m_changed)
        {
            m_changed = (Name != m_previousName);
        }
        UpdateState();
    }

	private void UpdateState()
	{
        m_NameStatus.spriteName = string.Empty;
		m_IsOkay = false;
		string sanitized = AllianceManager.SanitizeName(m_NameInput.value);
		var byteArray = System.Text.Encoding.UTF8.GetBytes (sanitized);
		// An unchanged row counts as valid and shows no icon.
		if (!IsChanged)
		{
            m_IsOkay = true;
            m_NameStatus.spriteName = string.Empty;
		}
		else if (byteArray.Length < 1 || byteArray.Length > 10)
		{
			m_NameStatus.spriteName = "red_cross";
		}
		else
		{
			m_IsOkay = true;
			m_NameStatus.spriteName = "green_tick";
		}
	}
    public bool isOkay
    {
        get {
            return m_IsOkay;
        }
    }
    public bool IsChanged
    {
        get
        {
            return m_changed;
        }
    }

    public string Name
    {
        get
        {
            // Returns the sanitized input that UpdateState validated.
            return AllianceManager.SanitizeName(m_NameInput.text);                                                
        }
    }

    public bool Editable
    {
        get
        {
            return m_editable;
        }
    }

    public void DoModify()
    {      
        if (isOkay && IsChanged)
        {
            m_modifyAction();
        }
    }

	private void UpdateUI()
	{
        // A row that is not editable hides the input, shows the grey placeholder and blanks the
        // input value.
        if(m_editable){
            m_NameLabel.text = m_configName;
            m_NameInput.gameObject.SetActive(true);
            m_NameGrey.gameObject.SetActive(false);
            m_NameInput.value = m_previousName;
            m_NameStatus.spriteName = string.Empty;
        }else{
            m_NameLabel.text = m_configName;
            m_NameInput.gameObject.SetActive(false);
            m_NameGrey.gameObject.SetActive(true);
            m_NameInput.value = string.Empty;
            m_NameStatus.spriteName = string.Empty;
        }      
		// m_changed is still false here, so a freshly set row starts out valid with no icon.
		UpdateState();
	}
}
