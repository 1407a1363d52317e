/*
 * Lights the first N bars fully and dims the rest to 0.25 alpha; SetPercent truncates length ×
 * percent to get N.
 */
using UnityEngine;

public class StatBarController : MonoBehaviour
{
    public UISprite[] mBars;

    public void SetPercent(float percent)
    {
        int showCnt = (int)(mBars.Length * percent);
        SetCount(showCnt);
    }

    public void SetCount(int count)
    {
        count--;
        for (int i = 0; i < mBars.Length; i++)
        {
            mBars[i].alpha = i <= count ? 1f : 0.25f;
        }
    }
}
