/*
 * Moves a single dragon march model from source toward target and plays its attack once it
 * arrives. Init creates an ArmyView under _modelsParent, and its ready callback builds the march
 * data from AttackShowManager's parameters in GenerateTroops. BeginMove then starts a time-based
 * state machine in Update that goes Move, Action, None, lerping the view along md and calling
 * Action on arrival. ReleaseTroops tears the view down.
 */
using System;
using System.Collections;
using UnityEngine;


public class AttackShowDragonController : MonoBehaviour
{
    private enum TroopState
    {
        None,
        Move,
        Action
    }
    /// <summary>
    /// Distance in world units that the march stops short of the target; it is also the radius
    /// handed to Action.
    /// </summary>
    public const float CITY_RADIUS = 2f;
    public Transform _modelsParent;
    public float scale;
    public Transform target;
    public Transform source;
    public float movetime = 1f;
    public DB.DragonData.Tendency dragonType;
    private Vector3 oldpos;
    private float beginMoveTime;
    [HideInInspector]
    private MarchView _marchView;
    private MarchViewControler.Data md;
    private TroopState ts;

    public void Init()
    {
        GameObject marchodel = new GameObject();
        marchodel.transform.parent = _modelsParent;
        marchodel.transform.localPosition = Vector3.zero;
        _marchView = marchodel.AddComponent<ArmyView>();
        marchodel.name = "army";
        _marchView.Init(delegate()
        {
            GenerateTroops();
            // Scale is applied only after the view has initialised and the troops are generated.
            _modelsParent.transform.localScale = new Vector3(scale, scale, scale);
        });
    }

    private void Update()
    {
        if (ts == TroopState.Move)
        {
            // Fraction of movetime elapsed. Vector3.Lerp clamps it to 0..1, so with movetime 1, a
            // quarter second in places the view a quarter of the way along.
            double p = (Time.time - beginMoveTime) / movetime;
            _marchView.transform.position = Vector3.Lerp(md.startPosition, md.moveTargetPosition, (float)p);
            if (Time.time - beginMoveTime >= movetime)
            {
                _marchView.transform.position = md.moveTargetPosition;
                ts = TroopState.Action;
            }
            else
            {
                oldpos = _marchView.transform.position;
            }
        }

        // Reached in the same frame the move ends, so the attack fires once and the state returns
        // to None.
        if (ts == TroopState.Action)
        {
            AttackTarget();
            ts = TroopState.None;
        }
    }

    private void GenerateTroops()
    {
        md = new MarchViewControler.Data();

        DB.TroopsInfo info;
        info = new DB.TroopsInfo();
        info.troops = new System.Collections.Generic.Dictionary<string, Unit>();

      
        System.Collections.Hashtable troops = AttackShowManager.Instance.Param.troops;
        if (troops != null)
        {
            // Each key is a unit id and each value a count; entries with no config row or a
            // non-integer count are skipped.
            foreach (var key in troops.Keys)
            {
                string id = key.ToString();
                Unit_StatisticsInfo unit_statistics_data = ConfigManager.inst.DB_Unit_Statistics.GetData(id);
                string countstr = troops[key].ToString();
                int count = 0;
                if (unit_statistics_data != null && int.TryParse(countstr, out count))
                {
                    Unit unitt = new Unit(unit_statistics_data.Type, unit_statistics_data.Troop_Tier, count);
                    info.troops.Add(unit_statistics_data.ID, unitt);
                }
            }
        }

        md.troops = info;

        DB.MarchData march_data = new DB.MarchData();
        march_data.dragon = AttackShowManager.Instance.Param.dragon;
        md.marchData = march_data;

        md.startPosition = source.position;
        md.endPosition = target.position;

        // Stops CITY_RADIUS short of the target along the source-to-target line: source (0,0,0)
        // and target (10,0,0) give a move target of (8,0,0).
        md.moveTargetPosition = CalcPoint(md.endPosition, md.startPosition, -1);
        md.startTime = 0;
        md.endTime = movetime;

        _marchView.Setup(md, true, delegate()
        {
            _marchView.Show();
            this.transform.position = md.startPosition;
             _marchView.Rotate(md.dirV3);
            Utils.SetLayer(_marchView.gameObject, LayerMask.NameToLayer("Cinematic"));
        });
    }

    public void BeginMove()
    {
        // Init builds a fresh army object on every call.
        Init();
        ts = TroopState.Move;
        beginMoveTime = Time.time;
        oldpos = _marchView.transform.position;
    }

    private void AttackTarget()
    {
        float radius = 0f;
        Vector3 dis = GetDeltaPosition(ref radius);
        _marchView.Action(0, dis, radius);
        Utils.SetLayer(_marchView.gameObject, LayerMask.NameToLayer("Cinematic"));
    }

    private Vector3 CalcPoint(Vector3 point, Vector3 opponent, int dir)
    {
        Vector3 newpoint;
        float radius = 0f;
        Vector3 dis = GetDeltaPosition(ref radius);
        newpoint = point + dir * dis;
        return newpoint;
    }

    private Vector3 GetDeltaPosition(ref float radius)
    {
        Vector3 delta = md.endPosition - md.startPosition;
        // Normalize leaves a zero vector when source and target coincide, so the offset and move
        // target collapse onto the target.
        delta.Normalize();

        radius = CITY_RADIUS;
        Vector3 d = delta * radius;
        return d;
    }

    public void ReleaseTroops()
    {
        // _marchView is nulled after destruction, so later calls do nothing.
        if (_marchView != null && _marchView.gameObject != null)
        {           
            _marchView.Dispose();
            Destroy(_marchView.gameObject);
            _marchView = null;
        }
    }
}
