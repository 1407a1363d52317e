/*
 * Drives one troop march in the attack cinematic. It builds an ArmyView from AttackShowManager's
 * troop and dragon parameters, waits begintime, then slides the view from source toward target and
 * can attack on arrival, drawing a march path prefab chosen by pt. Half a second after setup the
 * view's animators are switched off, and with needInit BeginMove switches them back on. Update
 * runs a Move, Action, None state machine timed by Time.time, and ReleaseTroops destroys the view.
 */
using System;
using System.Collections;
using UnityEngine;


public class AttackShowTroopController : MonoBehaviour
{
    /// <summary>
    /// Selects the march path prefab in CreatePath; None draws no path.
    /// </summary>
    public enum PathType
    {
        None,
        Player,
        Ally,
        Enemy,
    }

    private enum TroopState
    {
        None,
        Move,
        Action
    }

    public Transform _modelsParent;
    public Transform target;
    public Transform source;
    public float movetime = 1f;
    public float begintime = 1f;
    public bool hasCavalry = true;
    public bool hasRanged = true;
    public bool hasInfantry = true;
    public bool hasSiege = true;
    /// <summary>
    /// True builds the army in Start and only re-enables animators in BeginMove; false defers
    /// building to BeginMove.
    /// </summary>
    public bool needInit = false;
    public bool hasDragon = false;
    /// <summary>
    /// False ends the march at the stop point without calling Action.
    /// </summary>
    public bool needAttack = true;
    public DB.DragonData.Tendency dragonType;
    /// <summary>
    /// World-unit gap left before the target and the radius passed to Action; it is adjustable per
    /// instance, unlike the dragon's constant.
    /// </summary>
    public float CITY_RADIUS = 2f;
    private float beginMoveTime;
    public GameObject PathPlayer;
    public GameObject PathAlly;
    public GameObject PathEnemy;
    public PathType pt;
    [HideInInspector]
    private MarchView _marchView;
    private MarchViewControler.Data md;
    private TroopState ts;

    private void Start()
    {
        if (needInit)
            Init();
    }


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
        });
    }

    private void Update()
    {
        if (ts == TroopState.Move)
        {
            // Elapsed fraction of movetime. Vector3.Lerp clamps it, so two seconds into a
            // one-second move stays at the end point.
            double p = (Time.time - beginMoveTime) / movetime;
            _marchView.transform.position = Vector3.Lerp(md.startPosition, md.moveTargetPosition, (float)p);
            if (Time.time - beginMoveTime >= movetime)
            {
                _marchView.transform.position = md.moveTargetPosition;
                if (needAttack)
                    ts = TroopState.Action;
                else
                    ts = TroopState.None;
            }
        }

        // Checked in the same frame the move finishes, so the attack starts on arrival and runs
        // once.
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
        if(troops != null)
        {
            // Unit id to count; keys without config data or with a non-integer count are left out.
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

        // The dragon is attached only when it is present and marked as in the march.
        if (AttackShowManager.Instance.Param != null && AttackShowManager.Instance.Param.dragon != null && AttackShowManager.Instance.Param.dragon.isDragonIn == true)
        {
            DB.MarchData march_data = new DB.MarchData();
            march_data.dragon = AttackShowManager.Instance.Param.dragon;
            md.marchData = march_data;
        }

        md.startPosition = source.position;
        md.endPosition = target.position;

        // The stop point sits CITY_RADIUS before the target on the source-target line: with radius
        // 2, source (0,0,0) and target (0,0,10) give (0,0,8).
        md.moveTargetPosition = CalcPoint(md.endPosition, md.startPosition, -1);
        md.startTime = 0;
        md.endTime = movetime;

        _marchView.Setup(md, true, delegate() {
            _marchView.Show();
            this.transform.position = md.startPosition;
            _marchView.Rotate(md.dirV3);
            Utils.SetLayer(_marchView.gameObject, LayerMask.NameToLayer("Actor"));
            // Animators are switched off half a second after setup.
            Utils.ExecuteInSecs(0.5f, () =>
            {
                ShiftAnimator(false);
            });
        });
    }

    public void ShiftAnimator(bool sts)
    {
        // Skipped after Terminate has cleared IsRunning, so late callbacks leave a torn-down show
        // alone.
        if (!AttackShowManager.Instance.IsRunning)
            return;
        Animator[] animators = GetComponentsInChildren<Animator>();
        if (animators != null)
        {
            for (int i = 0; i < animators.Length; ++i)
            {
                animators[i].enabled = sts;
            }
        }
    }

    public IEnumerator BeginMove()
    {
        // Runs as a coroutine on this component, started by AttackShowController, so begintime
        // delays each troop independently.
        yield return new WaitForSeconds(begintime);
        if (!needInit)
            Init();
        else
            ShiftAnimator(true);
        ts = TroopState.Move;
        beginMoveTime = Time.time;

        // The path is created right after the move starts and uses md's start and end positions.
        CreatePath();
    }

    private void AttackTarget()
    {
        float radius = 0f;
        Vector3 dis = GetDeltaPosition(ref radius);
        AudioManager.Instance.PlaySound("sfx_march_attacking", false);
        _marchView.Action(0, dis, radius);
        Utils.SetLayer(_marchView.gameObject, LayerMask.NameToLayer("Actor"));
    }

    private Vector3 CalcPoint(Vector3 point, Vector3 opponent,  int dir)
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
        // A zero delta normalizes to zero, collapsing the stop point onto the target.
        delta.Normalize();

        radius = CITY_RADIUS;
        Vector3 d = delta * radius;
        return d;
    }

    public void CreatePath()
    {
        GameObject rootpath = null;
        if (pt == PathType.Player)
            rootpath = MapUtils.Instantiate("Prefab/Kingdom/MarchPathPlayer");
        else if (pt == PathType.Ally)
            rootpath = MapUtils.Instantiate("Prefab/Kingdom/MarchPathAlly");
        else if (pt == PathType.Enemy)
        {
            if (SettingManager.Instance.IsDaltonOff)
            {
                rootpath = MapUtils.Instantiate("Prefab/Kingdom/MarchPathEnemy");
            }
            else
            {
                rootpath = MapUtils.Instantiate("Prefab/Kingdom/PathEnemyDalton");
            }
        }
        else if (pt == PathType.None)
            return;

        if (rootpath == null)
        {
            return;
        }
        MarchPathScroll path = rootpath.GetComponent<MarchPathScroll>();
        if (path == null)
        {
            return;
        }
        // Unity's bool conversion is false for a destroyed object, so no path is attached to a
        // controller already torn down.
        if (!gameObject)
        {
            return;
        }
        path.SetPath(md.startPosition, md.endPosition, this.transform);
        Utils.SetLayer(rootpath, this.gameObject.layer);
    }

    public void ReleaseTroops()
    {
        // _marchView is nulled after destruction, so repeated calls do nothing.
        if (_marchView != null && _marchView.gameObject != null)
        {
            _marchView.Dispose();
            Destroy(_marchView.gameObject);
            _marchView = null;
        }
    }
}
