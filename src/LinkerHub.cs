using System;
using System.Collections;
using System.Reflection;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Carries out links into the game, such as those in notifications: a link names a parameter
/// class (LPTile...) and gives its content as JSON, and the hub runs its handler for that class.
/// It also puts a pointing hint on a target object.
/// </summary>
public class LinkerHub
{
    private const string HINT_PREFAB_PATH = "Prefab/UI/Common/LinkerHint_";

    /// <summary>
    /// After StartTipCount the hint goes away by itself after this many seconds.
    /// </summary>
    private const float HINT_SECONDS = 5f;

    private static LinkerHub _instance;

    public static LinkerHub Instance
    {
        get
        {
            if (_instance == null)
                _instance = new LinkerHub();
            return _instance;
        }
    }

    private GameObject _hint;
    private Action _onHintClicked;
    private Coroutine _hintCount;

    /// <summary>
    /// param is {"classname": "LPTile", "content": "{\"k\":1,\"x\":10,\"y\":20}"}; the content
    /// fills an instance of the named class, which goes to the handler that takes that class.
    /// A link to a class with no handler is logged and dropped.
    /// </summary>
    public void Distribute(string param)
    {
        Hashtable link = Utils.Json2Object(param, true) as Hashtable;
        if (link == null || link["classname"] == null)
        {
            D.warn("LinkerHub: not a link: " + param);
            return;
        }

        string className = link["classname"].ToString();
        Type linkType = typeof(LinkerHub).Assembly.GetType(className);
        MethodInfo handler = linkType == null ? null : FindHandler(linkType);
        if (handler == null)
        {
            D.warn("LinkerHub: no handler for " + className);
            return;
        }

        string content = link["content"] == null ? "{}" : link["content"].ToString();
        object linkParam = JsonConvert.DeserializeObject(content, linkType);
        handler.Invoke(this, new object[] { linkParam });
    }

    private MethodInfo FindHandler(Type linkType)
    {
        foreach (MethodInfo method in typeof(LinkerHub).GetMethods(BindingFlags.Public | BindingFlags.Instance))
        {
            ParameterInfo[] parameters = method.GetParameters();
            if (method.Name.StartsWith("LH") && parameters.Length == 1 && parameters[0].ParameterType == linkType)
                return method;
        }
        return null;
    }

    /// <summary>
    /// Shows the world map at the tile (the dialog it was picked on closes), leaving the city for it
    /// first.
    /// </summary>
    public void LHGotoTile(LPTile tile)
    {
        Coordinate location = new Coordinate(tile.k, tile.x, tile.y);
        UI.UIManager.inst.CloseDlg();
        if (GameEngine.Instance.CurrentGameMode != GameEngine.GameMode.PVPMode)
        {
            CitadelSystem.inst.OnLoadWorldMap(() => PVPSystem.Instance.Map.GotoLocation(location, false));
            return;
        }
        PVPSystem.Instance.Map.GotoLocation(location, false);
    }

    /// <summary>
    /// Shows the city at the first building of the type and selects it.
    /// </summary>
    public void LHFocusConstantBuilding(LPFocusConstantBuilding building)
    {
        FocusBuilding(CitadelSystem.inst.GetBuildingByType(building.buildingType));
    }

    /// <summary>
    /// Shows the city at the building of the id (or, if it is gone, one of its type) and selects it.
    /// </summary>
    public void LHFocusSpecificBuilding(LPFocusSpecificBuilding building)
    {
        BuildingController controller = CitadelSystem.inst.GetBuildControllerFromBuildingItem(CityManager.inst.FindBuildingItem(building.id));
        FocusBuilding(controller != null ? controller : CitadelSystem.inst.GetBuildingByType(building.buildingType));
    }

    private void FocusBuilding(BuildingController building)
    {
        if (building == null)
        {
            D.warn("LinkerHub: the building is not in the city");
            return;
        }
        UI.UIManager.inst.CloseDlg();
        if (GameEngine.Instance.CurrentGameMode != GameEngine.GameMode.CityMode)
            GameEngine.Instance.CurrentGameMode = GameEngine.GameMode.CityMode;
        Transform camera = UI.UIManager.inst.cityCamera.transform;
        Vector3 position = building.transform.position;
        camera.position = new Vector3(position.x, position.y, camera.position.z);
        building.OnClick();
    }

    /// <summary>
    /// Puts a hint of the given kind on target, replacing the one shown before. onHintClicked runs
    /// when the player taps the hint.
    /// </summary>
    public void MountHint(Transform target, int hintType, Action onHintClicked = null)
    {
        DisposeHintAnyway();
        GameObject prefab = AssetManager.Instance.HandyLoad(HINT_PREFAB_PATH + hintType, typeof(GameObject)) as GameObject;
        if (prefab == null)
        {
            D.warn("LinkerHub: no hint of kind " + hintType);
            return;
        }
        _hint = UnityEngine.Object.Instantiate(prefab) as GameObject;
        _hint.transform.parent = target;
        _hint.transform.localPosition = Vector3.zero;
        _hint.transform.localScale = Vector3.one;
        _onHintClicked = onHintClicked;
        UIEventListener.Get(_hint).onClick = OnHintClicked;
    }

    private void OnHintClicked(GameObject go)
    {
        Action onClicked = _onHintClicked;
        DisposeHintAnyway();
        if (onClicked != null)
            onClicked();
    }

    /// <summary>
    /// Starts the count after which the hint shown now goes away.
    /// </summary>
    public void StartTipCount()
    {
        if (_hintCount != null)
            Utils.StopCoroutine(_hintCount);
        _hintCount = Utils.ExecuteInSecs(HINT_SECONDS, () =>
        {
            _hintCount = null;
            DisposeHintAnyway();
        });
    }

    /// <summary>
    /// Removes the hint, counting or not; does nothing when none is shown.
    /// </summary>
    public void DisposeHintAnyway()
    {
        if (_hintCount != null)
        {
            Utils.StopCoroutine(_hintCount);
            _hintCount = null;
        }
        if (_hint != null)
            UnityEngine.Object.Destroy(_hint);
        _hint = null;
        _onHintClicked = null;
    }
}
