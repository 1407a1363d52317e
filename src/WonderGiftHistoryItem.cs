using UnityEngine;

/// <summary>
/// One line of the royal package history: when it was sent and who sent what to whom.
/// </summary>
public class WonderGiftHistoryItem : MonoBehaviour
{
    public UILabel m_labelTime;
    public UILabel m_labelMessage;

    public void setData(string time, string message)
    {
        m_labelTime.text = time;
        m_labelMessage.text = message;
    }
}
