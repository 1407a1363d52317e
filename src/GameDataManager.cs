/*
 * Defines SFXItem, pairing a name with a priority, and CmdAction, pairing a key with a data object
 * and a counter starting at 1, alongside GameDataManager, a lazily created singleton kept across
 * scene loads. GameDataManager stores scrolling and building lock flags, a list of CmdActions
 * appended by AddCommand, and translates text codes through a table loaded on first use.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SFXItem
{
    public string mName;
    public int mPriority;

    public SFXItem(string name, int priority)
    {
        mName = name;
        mPriority = priority;
    }
}

public class CmdAction
{
    public string key = string.Empty;
    public object data;
    public int counter = 1;

    public CmdAction(string _key, object _data)
    {
        data = _data;
        key = _key;
    }
}

public class GameDataManager : MonoBehaviour
{
    public static string VERSION = "1.0.67";
    public const float TILE_WIDTH = 36.0f;
    public const float TILE_HEIGHT = 26.640001f;
    /// <summary>
    /// Half of TILE_WIDTH and TILE_HEIGHT: 36 / 2 = 18 and 26.640001 / 2 ≈ 13.32.
    /// </summary>
    public const float TILE_HWIDTH = 18.0f;
    public const float TILE_HHEIGHT = 13.320001f;

    private bool _lockScrolling = false;
    private bool _lockBuilding = false;

    public bool mButtonDown = false;

    public int mBuildingSerialOffset = 0;

    System.Collections.Hashtable _xlatTable = null;

    static GameDataManager _singleton = null;
    /// <summary>
    /// First access builds a new GameObject with this component and marks it DontDestroyOnLoad, so
    /// later calls and later scenes share that one instance.
    /// </summary>
    public static GameDataManager inst
    {
        get
        {
            if (_singleton == null)
            {
                GameObject go = new GameObject();
                _singleton = go.AddComponent<GameDataManager>();
                go.name = "GameDataManager";
                DontDestroyOnLoad(go);
            }
            return _singleton;
        }
    }

    /// <summary>
    /// bStarted makes the body run once even though Activate calls Start directly and Unity also
    /// calls it.
    /// </summary>
    void Start()
    {
        if (bStarted)
            return;

        bStarted = true;
    }

    public void Activate()
    {
        Start();
    }


    public string mLocale = "EN";

    public void AddCommand(string _key, object _data)
    {
        mScriptCommands.Add(new CmdAction(_key, _data));
    }


    public bool bLoadFonts = true;
    public bool bLoadKingdomFonts = true;

    public float XX;
    public float YY;
    public float WW;
    public float HH;
    
    #region --- DEBUG Purpose Only 
    

    public int currentDebugIndex;
    public System.Collections.IEnumerator CRB;
   
    #endregion
    
    public bool mLock2 = false;


    public bool mTutorialLock;

    private bool bStarted = false;

    public ArrayList mScriptCommands = new ArrayList();

    public Vector2[] DEBUGWALL = new Vector2[6];


    public bool IsScrollLocked()
    {
        return _lockScrolling;
    }

    public void LockScrolling()
    {
        _lockScrolling = true;
    }

    public void UnlockScrolling()
    {
        _lockScrolling = false;
    }

    public bool IsBuildingLocked()
    {
        return _lockBuilding;
    }

    public void LockBuilding()
    {
        _lockBuilding = true;
    }

    public void UnlockBuilding()
    {
        _lockBuilding = false;
    }

    /// <summary>
    /// code must not be null, as Length is read first. The first non-empty call parses the
    /// Translations asset as JSON into a table of code to locale to text. An unknown code comes
    /// back unchanged; a known code lacking mLocale gives "!!" plus the code, e.g. "ok" with only
    /// an EN entry and mLocale "FR" gives "!!ok".
    /// </summary>
    public string XLAT(string code)
    {
        if (code.Length == 0)
            return string.Empty;

        if (_xlatTable == null)
        {
            TextAsset asset = AssetManager.Instance.HandyLoad("Translations", null) as TextAsset;

            string TextBody = asset.text;

            _xlatTable = Utils.Json2Object(TextBody, true) as Hashtable;
        }

        if (_xlatTable.ContainsKey(code))
        {
            Hashtable table = _xlatTable[code] as Hashtable;
            if (table.ContainsKey(mLocale))
            {
                return table[mLocale].ToString();
            }
            else
                return "!!" + code;
        }
        return code;
    }

    public static void LogEvent(String eventName)
    {
    }
}
