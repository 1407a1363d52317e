using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UI placement per battle model: how high over its plot the bar of a fighter with that model
/// sits. Read once from the JSON asset (an object of model name to height).
/// </summary>
public class DragonKnightUIConfiguration
{
    private const string CONFIGURATION_PATH = "Prefab/DragonKnight/Objects/UIConfiguration";

    private static DragonKnightUIConfiguration _instance;

    public static DragonKnightUIConfiguration Instance
    {
        get
        {
            if (_instance == null)
                _instance = new DragonKnightUIConfiguration();
            return _instance;
        }
    }

    private Dictionary<string, float> _configuration;

    public Dictionary<string, float> GetConfiguration()
    {
        if (_configuration == null)
        {
            _configuration = new Dictionary<string, float>();
            TextAsset asset = AssetManager.Instance.HandyLoad(CONFIGURATION_PATH, typeof(TextAsset)) as TextAsset;
            Hashtable data = asset == null ? null : Utils.Json2Object(asset.text, true) as Hashtable;
            if (data != null)
            {
                foreach (DictionaryEntry entry in data)
                {
                    float height;
                    if (entry.Value != null && float.TryParse(entry.Value.ToString(), out height))
                    {
                        _configuration[entry.Key.ToString()] = height;
                    }
                }
            }
        }
        return _configuration;
    }
}
