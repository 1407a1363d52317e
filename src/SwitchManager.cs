using System.Collections.Generic;

/// <summary>
/// The on/off switches of optional features (review prompt, help screens, restore button...). A
/// switch nobody turned on is off.
/// </summary>
public class SwitchManager
{
    private static SwitchManager _instance;

    private Dictionary<string, bool> _switches = new Dictionary<string, bool>();

    public static SwitchManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new SwitchManager();
            }
            return _instance;
        }
    }

    public bool GetSwitch(string name)
    {
        bool on;
        return _switches.TryGetValue(name, out on) && on;
    }
}
