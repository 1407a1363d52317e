using UnityEngine;

/// <summary>
/// The push service that reaches this device, and the account alias it is registered under.
/// </summary>
public class ThirdPartyPushManager
{
    private static ThirdPartyPushManager _instance;

    // The account this device's pushes are addressed to.
    private string _alias = string.Empty;

    public static ThirdPartyPushManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ThirdPartyPushManager();
            }
            return _instance;
        }
    }

    /// <summary>The service the server sends this device's pushes through; empty where there is none.</summary>
    public string GetPushService()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            return "gcm";
        }
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return "apns";
        }
        return string.Empty;
    }

    public void SetAlias(string alias)
    {
        _alias = alias ?? string.Empty;
    }

    /// <summary>Stops addressing this device's pushes to the account, when it was registered under it.</summary>
    public void UnsetAlias(string alias)
    {
        if (_alias == alias)
        {
            _alias = string.Empty;
        }
    }
}
