using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The on/off switches of optional features (review prompt, help screens, restore button...). A
/// switch nobody turned on is off. The init reply's "switch" table sets them, and a "switch" push
/// changes those it names.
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

    private SwitchManager()
    {
        MessageHub.inst.GetPortByAction("switch").AddEvent(data => Decode(data as Hashtable));
    }

    /// <summary>Takes switches as name: 1/0 (or true/false); names it doesn't hold keep their state.</summary>
    public void Decode(Hashtable switches)
    {
        if (switches == null)
            return;
        foreach (DictionaryEntry entry in switches)
        {
            string value = entry.Value == null ? string.Empty : entry.Value.ToString().Trim().ToLower();
            _switches[entry.Key.ToString()] = value == "1" || value == "true";
        }
    }

    public bool GetSwitch(string name)
    {
        bool on;
        return _switches.TryGetValue(name, out on) && on;
    }
}
