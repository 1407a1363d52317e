/*
 * Stages a short march-and-attack scene. Init creates an ArmyView under _modelsParent, and when
 * that view reports ready, GenerateTroops builds the march data from the show manager's
 * parameters: troops, an optional dragon, and start and end positions. It then sets up the view
 * and pauses its animators half a second later. BeginMove, run as a coroutine, waits begintime,
 * then builds or re-enables the troops, enters the Move state and draws the path. Update then
 * moves the view toward a point short of the target over movetime seconds and fires one attack. md
 * is shared by all of these steps, and ReleaseTroops disposes the view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MerlinTowerAttackTroopController : MonoBehaviour
{
    /// <summary>
    /// Selects which path prefab CreatePath instantiates; None draws no path.
    /// </summary>
    public enum PathType
    {
        None,
        Player,
        Ally,
        Enemy
    }

    /// <summary>
    /// Drives Update: Move interpolates the position, Action fires one attack, and None idles.
    /// </summary>
    private enum TroopState
    {
        None,
        Move,
        Action,
    }

    public Transform _modelsParent;

    public Transform target;
    public Transform source;
    /// <summary>
    /// When true, Start builds the troops at once and BeginMove only re-enables their animators;
    /// when false, BeginMove calls Init itself.
    /// </summary>
    public bool needInit = false;

    [HideInInspector]
    private MarchView _marchView;
    /// <summary>
    /// March data read by Update, the position helpers, AttackTarget and CreatePath; it stays null
    /// until GenerateTroops runs.
    /// </summary>
    private MarchViewControler.Data md;
    private TroopState ts;
    /// <summary>
    /// Seconds the move lasts; it is also written to md.endTime.
    /// </summary>
    public float movetime = 1f;
    /// <summary>
    /// Delay that BeginMove waits before starting anything.
    /// </summary>
    public float begintime = 1f;

    /// <summary>
    /// Time.time when movement started; Update measures elapsed time from this value.
    /// </summary>
    private float beginMoveTime;

    public bool hasCavalry = true;
    public bool hasRanged = true;
    public bool hasInfantry = true;
    public bool hasSiege = true;
    public bool hasDragon = false;
    public DB.DragonData.Tendency dragonType;

    public bool needAttack = true;

    /// <summary>
    /// Distance short of the target where the troops stop, and the radius passed to the attack
    /// action.
    /// </summary>
    public float CITY_RADIUS = 2f;

#region PATH

    public GameObject PathPlayer;
    public GameObject PathAlly;
    public GameObject PathEnemy;
    public PathType pt = PathType.None;
#endregion

    void Start()
    {
        if (needInit)
            Init();
    }

    public void Init()
    {
        // The army object sits at the local origin of _modelsParent, so its placement follows that
        // parent.
        GameObject arm = new GameObject();
        arm.transform.parent = _modelsParent;
        arm.transform.localPosition = Vector3.zero;
        _marchView = arm.AddComponent<ArmyView>();
        arm.name = "army";
        // Troops are generated only inside this callback, after the view has finished its own
        // initialisation.
        _marchView.Init(() =>
        {
            GenerateTroops();
        });
    }

    void Update()
    {
        if (ts == TroopState.Move)
        {
            // Example: with movetime 1 and 0.25 s elapsed, ratio is 0.25, a quarter of the way to
            // moveTargetPosition; Vector3.Lerp clamps the ratio to 0..1, so a late frame cannot
            // overshoot.
            double ratio = (Time.time - beginMoveTime) / movetime;
            _marchView.transform.position = Vector3.Lerp(md.startPosition, md.moveTargetPosition, (float)ratio);
            // When time is up, the position snaps to the exact stop point, and the state advances
            // to Action only if needAttack is set.
            if (Time.time - beginMoveTime >= movetime)
            {
                _marchView.transform.position = md.moveTargetPosition;
                if (needAttack)
                    ts = TroopState.Action;
                else
                    ts = TroopState.None;
            }
        }
        // This is checked after the Move block, so the attack fires in the same frame the move
        // ends.
        if (ts == TroopState.Action)
        {
            AttackTarget();
            // Resetting to None limits the attack to a single call.
            ts = TroopState.None;
        }
    }

    private void GenerateTroops()
    {
        // Each call replaces md with fresh data.
        md = new MarchViewControler.Data();
        DB.TroopsInfo ti;
        ti = new DB.TroopsInfo();
        ti.troops = new Dictionary<string, Unit>();
        // Maps unit keys to counts; an entry is skipped if its key has no unit statistics row or
        // its count does not parse as an int.
        var troops = MerlinTowerAttachShowManager.Instance.Param.troops;
        if (null != troops)
        {
            var itor = troops.Keys.GetEnumerator();
            while (itor.MoveNext())
            {
                string key = itor.Current.ToString();
                Unit_StatisticsInfo info = ConfigManager.inst.DB_Unit_Statistics.GetData(key);
                string valueStr = troops[itor.Current].ToString();
                int value = 0;
                if (null != info && int.TryParse(valueStr, out value))
                {
                    Unit u = new Unit(info.Type, info.Troop_Tier, value);
                    // Keyed by info.ID, so two keys resolving to the same ID make Dictionary.Add
                    // throw.
                    ti.troops.Add(info.ID, u);
                }
            }
        }
        md.troops = ti;
        // Dragon data is attached only when the parameters carry a dragon flagged isDragonIn;
        // otherwise md.marchData is left unset.
        if (MerlinTowerAttachShowManager.Instance.Param != null
            && MerlinTowerAttachShowManager.Instance.Param.dragon != null
            && MerlinTowerAttachShowManager.Instance.Param.dragon.isDragonIn)
        {
            DB.MarchData marchDataTemp = new DB.MarchData();
            marchDataTemp.dragon = MerlinTowerAttachShowManager.Instance.Param.dragon;
            md.marchData = marchDataTemp;
        }
        md.startPosition = source.position;
        md.endPosition = target.position;
        // The stop point is the target pulled back by CITY_RADIUS along the start-to-end
        // direction: source (0,0,0), target (10,0,0) and radius 2 give (8,0,0).
        md.moveTargetPosition = CalcPoint(md.endPosition, -1);
        md.startTime = 0;
        md.endTime = movetime;
        // Once setup finishes, the view is shown, rotated to md.dirV3 and put on the Actor layer,
        // and this object is placed at the start. After 0.5 s the animators are switched off, so
        // the troops stand still until BeginMove.
        _marchView.Setup(md, true, () =>
        {
            if (null != _marchView)
            {
                _marchView.Show();
                transform.position = md.startPosition;

                _marchView.Rotate(md.dirV3);
                Utils.SetLayer(_marchView.gameObject, LayerMask.NameToLayer("Actor"));
                Utils.ExecuteInSecs(0.5f, () =>
                {
                    ShiftAnimator(false);
                });
            }
        });
    }

    public void ShiftAnimator(bool sts)
    {
        // Does nothing unless the show manager is running, leaving the animators in their current
        // state.
        if (!MerlinTowerAttachShowManager.Instance.IsRunning)
            return;
        // Covers every Animator below this object, including the march view's troop models.
        Animator[] ar = GetComponentsInChildren<Animator>();
        if (ar != null)
        {
            foreach (var a in ar)
            {
                a.enabled = sts;
            }
        }
    }

    /// <summary>
    /// Must be started with StartCoroutine; the state and beginMoveTime are set together so
    /// Update's ratio starts at zero.
    /// </summary>
    public IEnumerator BeginMove()
    {
        yield return new WaitForSeconds(begintime);
        if (!needInit)
            Init();
        else
            ShiftAnimator(true);
        ts = TroopState.Move;
        beginMoveTime = Time.time;
        // CreatePath reads md's positions, so GenerateTroops must already have filled md.
        CreatePath();
    }

    #region TroopAttack

    private void AttackTarget()
    {
        float radius = 0;
        Vector3 dir = GetDeltaPosition(ref radius);

        AudioManager.Instance.PlaySound("sfx_march_attacking", false);
        // The action uses the start-to-target direction scaled to CITY_RADIUS plus that radius,
        // and the view is put back on the Actor layer afterwards.
        _marchView.Action(0, dir, radius);
        Utils.SetLayer(_marchView.gameObject, LayerMask.NameToLayer("Actor"));
        // The monster side plays its Attack animation at the same moment.
        MerlinTowerAttachShowManager.Instance.PlayMonsterAnimation("Attack");
    }

    #endregion

    #region TROOP

    /// <summary>
    /// Moves point by dir radius-length steps along the march direction: -1 steps back toward the
    /// source, 1 steps beyond.
    /// </summary>
    private Vector3 CalcPoint(Vector3 point, int dir)
    {
        Vector3 np;
        float radius = 0;
        Vector3 delta = GetDeltaPosition(ref radius);
        np = point + dir * delta;
        return np;
    }

    private Vector3 GetDeltaPosition(ref float radius)
    {
        // If start and end coincide, Normalize yields the zero vector, so the offset is zero.
        Vector3 d = md.endPosition - md.startPosition;
        d.Normalize();
        radius = CITY_RADIUS;
        Vector3 dr = d * radius;
        return dr;
    }

    #endregion

    #region PATH

    public void CreatePath()
    {
        GameObject pathTemp = null;
        // Enemy paths pick between two prefabs based on SettingManager.IsDaltonOff; a type of None
        // returns without creating anything.
        if (pt == PathType.Player)
            pathTemp = MapUtils.Instantiate("Prefab/Kingdom/MarchPathPlayer");
        else if (pt == PathType.Ally)
            pathTemp = MapUtils.Instantiate("Prefab/Kingdom/MarchPathAlly");
        else if (pt == PathType.Enemy)
        {
            if (SettingManager.Instance.IsDaltonOff)
                pathTemp = MapUtils.Instantiate("Prefab/Kingdom/MarchPathEnemy");
            else
                pathTemp = MapUtils.Instantiate("Prefab/Kingdom/PathEnemyDalton");
        }

        else
            return;
        if (pathTemp == null)
            return;
        var path = pathTemp.GetComponent<MarchPathScroll>();
        if (path == null)
            return;
        // Unity's bool conversion makes this return once this object has been destroyed.
        if (!gameObject)
            return;
        // The path spans the march start to the real target, not the stop point, and takes this
        // object's layer.
        path.SetPath(md.startPosition, md.endPosition, transform);
        Utils.SetLayer(pathTemp, gameObject.layer);
    }

    #endregion

    public void ReleaseTroops()
    {
        // Dispose runs before Destroy, and the reference is cleared so a second call does nothing.
        if (_marchView != null && _marchView.gameObject != null)
        {
            _marchView.Dispose();
            GameObject.Destroy(_marchView.gameObject);
            _marchView = null;
        }
    }
}
