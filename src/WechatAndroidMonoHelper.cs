/*
 * Receives the WeChat SDK purchase result and forwards it to WechatPayAndroid.Instance.
 */
using UnityEngine;

public class WechatAndroidMonoHelper : MonoBehaviour
{
    void OnCallWechatBuyCallback(string result)
    {
        WechatPayAndroid.Instance.OnCallWechatBuyCallback(result);
    }
}
