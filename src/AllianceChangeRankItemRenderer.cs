/*
 * One rank title row: it shows the rank and the current title name, and its input starts empty.
 * Each edit validates the trimmed input. Empty input is valid and means the existing title is
 * kept; anything else must be 3 to 10 UTF-8 bytes and contain only CJK ideographs in U+4E00 to
 * U+9FFF, ASCII letters, digits and spaces.
 */
using System;
using UnityEngine;
using System.Text.RegularExpressions;

public class AllianceChangeRankItemRenderer : MonoBehaviour
{
    public UILabel m_Rank;
    public UILabel m_OldName;
    public UIInput m_NewName;
    public UISprite m_NameStatus;
    bool m_IsOkay;

    DB.AllianceData m_AllianceData;
    int m_Title;

    public void SetData(DB.AllianceData allianceData, int title)
    {
        m_AllianceData = allianceData;
        // A freshly set row counts as valid because its input starts empty.
        m_IsOkay = true;
        m_Title = title;
        UpdateUI();
    }

    public void OnNameInputChanged()
    {
        m_NameStatus.spriteName = string.Empty;
        m_IsOkay = false;        
        string sanitized = m_NewName.value.Trim();
        var byteArray = System.Text.Encoding.UTF8.GetBytes(sanitized);
        if (byteArray.Length == 0)
        {
            m_IsOkay = true;
        }
        else if (byteArray.Length < 3 || byteArray.Length > 10)
        {
            m_NameStatus.spriteName = "red_cross";
        }
        else
        {
            m_IsOkay = Regex.IsMatch(sanitized, @"^[\u4E00-\u9FFFA-Za-z0-9 ]+$");
            if (m_IsOkay)
                m_NameStatus.spriteName = "green_tick";
            else
                m_NameStatus.spriteName = "red_cross";
        }
    }

    public bool isOkay
    {
        get
        {
            return m_IsOkay;
        }
    }
    public string Name
    {
        get
        {
            // Returns the trimmed input.
            return string.IsNullOrEmpty(m_NewName.value) ? string.Empty : m_NewName.value.Trim();
        }
    }
    private void UpdateUI()
    {
        m_Rank.text = DB.AllianceTitle.TitleToRank(m_Title);
        m_OldName.text = m_AllianceData.GetTitleName(m_Title);
        // The input is cleared on every rebuild, which also discards any unsent edit.
        m_NewName.value = string.Empty;
        m_NameStatus.spriteName = string.Empty;
    }
}
