/*
 * Singleton that periodically puts a hint on an idle building. Init reads its limits from game
 * config and subscribes to the per-second tick. Every refreshtime seconds, OnSecond asks
 * NeedCheckState whether a hint may appear. The stronghold must be below the configured level,
 * fewer than maxcount hints may have been counted today, and no hint may be up. CheckIdleBuildings
 * then shows a hint button on an idle building; clicking it opens BuildingHintPopup.
 */
using UnityEngine;
using DB;

public class BuildingHintManager : MonoBehaviour
{
    static BuildingHintManager _instance = null;

    const string path = "Prefab/UI/Dialogs/Tutorial/";
    int refreshtime;
    int currenttick;
    int strongholdlevel;
    int maxcount;
    /// <summary>
    /// While true, NeedCheckState returns false, so only one hint is up at a time; clicking the
    /// hint button clears it.
    /// </summary>
    bool hashint = false;
    public const string talkmode = "TalkMode";
    private const string recordtime = "idleBuildingShowTime";
    public const string recordcount = "idleBuildingShowCount";

    #region public
    public static BuildingHintManager Instance
    {
        get
        {
            // Created on first access as a new GameObject carrying this component.
            if (_instance == null)
            {
                var go = new GameObject();
                _instance = go.AddComponent<BuildingHintManager>();
                go.name = "BuildingHintManager";
            }
            return _instance;
        }   
    }

    public void Init()
    {
        strongholdlevel = ConfigManager.inst.DB_GameConfig.GetData("building_idle_max_level").ValueInt;
        maxcount = ConfigManager.inst.DB_GameConfig.GetData("building_idle_max_times").ValueInt;
        Oscillator.Instance.secondEvent += OnSecond;
        refreshtime = ConfigManager.inst.DB_GameConfig.GetData("building_idle_interval").ValueInt;
    }

    public void Dispose()
    {
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= OnSecond;
        }
    }

    public bool Hashint
    {
        get
        {
            return hashint;
        }

        set
        {
            hashint = value;
        }
    }
    #endregion

    #region private

    public void CheckIdleBuildings()
    {
        int index = 0;
        BuildingControllerNew bc = null;
        // Stops at the first idle building, leaving index and bc pointing at it.
        for (; index < CitadelSystem.inst.GobBuildings.Count; index ++)
        {
            GameObject go = CitadelSystem.inst.GobBuildings[index];
            if (null == go)
            {
                continue;
            }
            bc = go.GetComponent<BuildingControllerNew>();
            if (null != bc && bc.IsIdleState())
            {
                var bii = ConfigManager.inst.DB_BuildingIdle.GetBuildingIdleInfoByBuildingType(bc.mBuildingItem.mType);
                CityCircleBtnPara para = new CityCircleBtnPara(AtlasType.Gui_2,
                    "btn_idle",
                    "id_train", new EventDelegate(() =>
                    {
                        hashint = false;
                        UI.UIManager.inst.OpenPopup("BuildingHintPopup", new BuildingHintPopup.Parameter() { buildingType = bii.buildingtype });
                        bc.RefreshStats();
                    })
                    , true);
                CollectionUIManager.Instance.OpenCollectionUI(bc.transform, para, CollectionUI.CollectionType.IdleHint);
                hashint = true;
                break;
            }
        }
        if (hashint)
        {
            // Moving the hinted building to the end of the list makes later checks try other idle
            // buildings first.
            CitadelSystem.inst.GobBuildings.RemoveAt(index);
            CitadelSystem.inst.GobBuildings.Add(bc.gameObject);
        }
    }

    void OnSecond(int time)
    {
        currenttick ++;
        // Compares for equality, so with refreshtime 60 a check runs on every 60th tick and then
        // the counter restarts.
        if (currenttick == refreshtime)
        {
            if (NeedCheckState())
            {
                CheckIdleBuildings();
            }
            currenttick = 0;
        }
    }

    /// <summary>
    /// When no record exists, or the stored record is from an earlier day, the current time and a
    /// zero count are stored and showing is allowed. Otherwise showing is allowed only while the
    /// stored count is below maxcount.
    /// </summary>
    bool NeedCheckState()
    {
        // True while the stronghold level is below the configured building_idle_max_level value.
        bool hasstrongholdreached = strongholdlevel > CitadelSystem.inst.MStronghold.mBuildingItem.mLevel;
        bool hasShowThisDay = false;
        if (!PlayerPrefsEx.HasKey(recordtime))//if not recorded,then record
        {
            PlayerPrefsEx.SetString(recordtime, NetServerTime.inst.UpdateTime.ToString());
            PlayerPrefsEx.SetInt(recordcount, 0);
            hasShowThisDay = true;
        }
        else
        {
            double value = 0d;
            // The stored time string is parsed back into a number for IsToday.
            DatabaseTools.UpdateData(PlayerPrefsEx.GetString(recordtime), ref value);
            bool istoday = NetServerTime.inst.IsToday(value);
            if (istoday)
            {
                int count = PlayerPrefsEx.GetInt(recordcount);
                hasShowThisDay = count < maxcount;
            }
            else //if not today,also need to record the show time
            {
                PlayerPrefsEx.SetString(recordtime, NetServerTime.inst.UpdateTime.ToString());
                PlayerPrefsEx.SetInt(recordcount, 0);
                hasShowThisDay = true;
            }
        }
        return hasstrongholdreached && hasShowThisDay && !hashint;
    }
    #endregion
}
