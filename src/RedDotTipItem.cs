using UnityEngine;

/// <summary>
/// A red dot with a count (unclaimed rewards, unopened chests): shown while the count is above
/// zero, hidden otherwise.
/// </summary>
public class RedDotTipItem : MonoBehaviour
{
    public UILabel m_Count;

    public void SetTipCount(int count)
    {
        gameObject.SetActive(count > 0);
        m_Count.text = count.ToString();
    }
}
