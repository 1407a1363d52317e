/*
 * Drives one scripted army in the opening cinematic. Init creates a child object with an ArmyView.
 * Once that view is ready, GenerateTroops builds fixed demo march data (level 10 units of 100000
 * each, plus an optional level 60 dragon), places the view and sets it to the Cinematic layer.
 * BeginMove, run as a coroutine, waits begintime and then switches Update into linear movement
 * toward a point CITY_RADIUS short of the target. AttackTarget plays the attack action, and
 * ReleaseTroops disposes of the view and destroys it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class OpeningTroopController : MonoBehaviour {
    public Transform _modelsParent;
    [HideInInspector]
    private MarchView _marchView;
    public Transform target, source;
    public bool hasCavalry = true;
    public bool hasRanged = true;
    public bool hasRedRanged = false;
    public bool hasInfantry = true;
    public bool hasSiege = true;
    /// <summary>
    /// When this is set, Start calls Init by itself. Otherwise some other code must call Init
    /// before BeginMove, because the Move branch of Update reads _marchView and md.
    /// </summary>
    public bool needInit = false;
    public bool hasDragon = false;
    public DB.DragonData.Tendency dragonType;
    /// <summary>
    /// Distance kept between the march stop point and the target. It is used both for the stop
    /// point and for the attack offset.
    /// </summary>
    public float CITY_RADIUS = 2f;
    /// <summary>
    /// Seconds the march takes from start to stop. It is also the divisor of the move ratio in
    /// Update.
    /// </summary>
    public float movetime = 1f;
    /// <summary>
    /// Delay in seconds that BeginMove waits before movement starts.
    /// </summary>
    public float begintime = 1f;


    enum TroopState {
        None,
        Move,
        Action
    }
    MarchViewControler.Data md;
    TroopState ts;
    private void Start() {
        if (needInit)
            Init();
    }

    public void Init() {
        GameObject obj = new GameObject();
        obj.transform.parent  = _modelsParent;
        obj.transform.localPosition = Vector3.zero;
        _marchView = obj.AddComponent<ArmyView>();
        obj.name = "army";
        // Troops are built in the view's ready callback, so md stays null until the view has
        // finished its own setup.
        _marchView.Init(()=>
        {
            GenerateTroops();
        });

    }

    private void GenerateTroops() {
        md = new MarchViewControler.Data();
        DB.TroopsInfo ti;
        ti = new DB.TroopsInfo();
        // Keys join class and tier, for example cavalry_t10. Each flag adds at most one entry, so
        // no key repeats.
        ti.troops = new Dictionary<string, Unit>();
        if (hasCavalry) {
            Unit s1 = new Unit("cavalry", 10, 100000);
            ti.troops.Add("cavalry_t10",  s1);	
        }
        if (hasRanged) {
            Unit s2 = new Unit("ranged", 10, 100000);
            ti.troops.Add("ranged_t10",s2);
        }
        if(hasRedRanged)
        {
            // The red ranged variant uses unit class ranged11 under its own key, so it can sit
            // beside the normal ranged unit.
            Unit s4 = new Unit("ranged11",10,100000);
            ti.troops.Add("ranged11_t10",s4);
        }
        if (hasInfantry) {
            Unit s3 = new Unit ("infantry",10,100000);
            ti.troops.Add("infantry_t10",s3);
        }
        if (hasSiege) {
            Unit s5 = new Unit ("siege",10,100000);
            ti.troops.Add("siege_t10",s5);
        }
        md.troops = ti;

        if (hasDragon)
        {
            DB.MarchData marchData = new DB.MarchData();

            DB.DragonInfo dragonInfo = new DB.DragonInfo();
            dragonInfo.level = 60;
            dragonInfo.tendency = dragonType;
            marchData.dragon = dragonInfo;

            md.marchData = marchData;
        }
        md.startPosition = source.position;
        md.endPosition = target.position;
        // The stop point is endPosition pulled back toward the start by CITY_RADIUS. With start
        // (0,0,0), end (10,0,0) and radius 2, the direction is (1,0,0) and the stop point is
        // (8,0,0).
        md.moveTargetPosition = CalcPoint(md.endPosition, -1);
        md.startTime = 0;
        md.endTime = movetime;
        // Placement runs in the setup callback: the view is shown, this object moves to the start,
        // the view turns to md.dirV3, and the Cinematic layer is applied.
        _marchView.Setup(md, true, ()=>{
            _marchView.Show();
            transform.position = md.startPosition;
            _marchView.Rotate(md.dirV3);
            Utils.SetLayer(_marchView.gameObject, LayerMask.NameToLayer("Cinematic")); //set layer to cinematic
        });
    }

    public void ShiftAnimator(bool sts) {
        // Toggling is ignored unless the opening cinematic is running. Otherwise every Animator
        // under this object is enabled or disabled together.
        if (!OpeningCinematicManager.Instance.IsRunning)
            return;
        var anistors = GetComponentsInChildren<Animator>();
        if (anistors != null) {
            foreach (var anim in anistors) {
                anim.enabled = sts;
            }
        }
    }
    
    float beginMoveTime;

    public IEnumerator BeginMove() {
        yield return new WaitForSeconds(begintime);
        ts = TroopState.Move;
        beginMoveTime = Time.time;
    }

    private void Update() {
        if (ts == TroopState.Move) {
            // The ratio grows from 0 at the start to 1 after movetime seconds. With movetime 1,
            // half a second in gives 0.5 and the view sits halfway. Vector3.Lerp clamps values
            // past 1, and the branch below snaps the view to the stop point and leaves the Move
            // state.
            double ratio = (Time.time - beginMoveTime) / movetime;
            _marchView.transform.position = Vector3.Lerp(md.startPosition, md.moveTargetPosition,(float)ratio);
            if (Time.time - beginMoveTime >= movetime) {
                _marchView.transform.position = md.moveTargetPosition;
                ts = TroopState.None;
            }
        } 
        
        if (ts == TroopState.Action) {
            AttackTarget();
            ts = TroopState.None;
        }    
    }
        
    public void AttackTarget() {
        float radius = 0f;
        // The view's attack action gets the CITY_RADIUS offset along the march direction plus the
        // radius, and the Cinematic layer is set again afterwards.
        Vector3 deltaPos = GetDeltaPosition(out radius);;
        _marchView.Action(0,deltaPos, radius);
        Utils.SetLayer(_marchView.gameObject, LayerMask.NameToLayer("Cinematic")); //set layer to cinematic
    }

    private Vector3 CalcPoint(Vector3 point, int dir) {
        Vector3 resultPoint;
        float radius = 0;
        Vector3 deltaV3 = GetDeltaPosition(out radius);
        resultPoint = point + deltaV3*dir;
        return resultPoint;
    }

    /// <summary>
    /// Gives the unit direction from start to end, scaled by CITY_RADIUS. If start equals end,
    /// Normalize leaves a zero vector, so the offset is zero.
    /// </summary>
    private Vector3 GetDeltaPosition(out float radius) {
        Vector3 deltaV3 = md.endPosition - md.startPosition;
        deltaV3.Normalize();
        radius = CITY_RADIUS;
        Vector3 delatPoint = deltaV3 * radius;
        return delatPoint;
    }

    public void ReleaseTroops() {
        // The guard makes calls before Init, or repeat calls, do nothing. Clearing the field means
        // a second call is skipped.
        if (_marchView != null && _marchView.gameObject != null)
        {
            _marchView.Dispose();
            GameObject.Destroy(_marchView.gameObject);
            _marchView = null;
        }
    }
}
