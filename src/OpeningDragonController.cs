/*
 * Moves a dragon march from source towards target and makes it attack once. Init creates an
 * ArmyView child under _modelsParent. When that view is ready, GenerateTroops builds march data
 * with a level 30 dragon of dragonType and sets _troopsReady. BeginMove sets the Move state, and
 * Update interpolates the march over movetime, then runs one attack and returns to None.
 * ReleaseTroops disposes the view.
 */
using UnityEngine;

public class OpeningDragonController : MonoBehaviour {
	private enum TroopState
    {
        None = 0,
        Move,
        Action,        
    }

	public const float CITY_RADIUS = 2f;
	public Transform _modelsParent;
	public float scale;
	public Transform target;
	public Transform source;
	public DB.DragonData.Tendency dragonType;
	[HideInInspector]
	private MarchView _marchView;
	private MarchViewControler.Data md;
	public float movetime = 1f;
	private TroopState ts;
	private Vector3 oldpos;
	private float beginMoveTime;
	private bool _troopsReady;

	public void Init ()
	{			
		GameObject go = new GameObject();
        go.transform.parent = _modelsParent;
        go.transform.localPosition = Vector3.zero;
        _marchView = go.AddComponent<ArmyView>();		
        go.name = "army";
		_troopsReady = false;
		_marchView.Init(()=>
        {					
            GenerateTroops();			
			_modelsParent.transform.localScale = new Vector3(scale,scale,scale);
        });	
	}

	void Update()
	{
		if (ts == TroopState.Move && _troopsReady)
        {	
			// percent runs from 0 to 1 over movetime; for example, with movetime 1 and 0.25 s
			// elapsed, the view sits a quarter of the way along.
			double percent = (Time.time - beginMoveTime) / movetime;
			_marchView.transform.position = Vector3.Lerp(md.startPosition,md.moveTargetPosition,(float)percent);
			if(Time.time - beginMoveTime >= movetime)
			{
				_marchView.transform.position = md.moveTargetPosition;
				ts = TroopState.Action;
			}
			else
			{			
				oldpos = _marchView.transform.position;
			}
		}
		if(ts == TroopState.Action)
		{
			AttackTarget();
			ts = TroopState.None;
		}
	}
    void GenerateTroops()
    {
        md = new MarchViewControler.Data();
		DB.MarchData mData = new DB.MarchData();
		DB.DragonInfo di = new  DB.DragonInfo();
		di.level = 30;
		di.tendency = dragonType;
		mData.dragon = di;
		md.marchData = mData;
        md.startPosition = source.position;
        md.endPosition = target.position;
        // Stops CITY_RADIUS short of the target along the march line. For example, a source at the
        // origin and a target at (10,0,0) give (8,0,0).
        md.moveTargetPosition = CalcPoint(md.endPosition, -1);
        md.startTime = 0;
		md.endTime = movetime;
        _marchView.Setup(md, true, () =>
        {
            _marchView.Show();
			transform.position = md.startPosition;
            _marchView.Rotate(md.dirV3);
			Utils.SetLayer(_marchView.gameObject,LayerMask.NameToLayer("Cinematic"));
			_troopsReady = true;
        });
    }

	public void  BeginMove()
	{
		Init();
		ts = TroopState.Move;
		beginMoveTime = Time.time;
		// Init must run first, because it creates the _marchView read here.
		oldpos = _marchView.transform.position;
	}

	private void AttackTarget()
    {
		float radius = 0f;
        // Hands the view's Action the same offset and radius that were used to pick the stop
        // point.
        Vector3 dp = GetDeltaPosition(ref radius);
        _marchView.Action(0, dp, radius);
		Utils.SetLayer(_marchView.gameObject,LayerMask.NameToLayer("Cinematic"));
    }

	private Vector3 CalcPoint(Vector3 point, int dir)
    {    
        Vector3 np;
        float radius = 0f;
        Vector3 dp = GetDeltaPosition(ref radius);
        np = point + dir * dp;
        return np;
    }

	/// <summary>
	/// Returns the normalized start-to-end direction scaled by CITY_RADIUS and writes CITY_RADIUS
	/// into radius. It depends on md having been built by GenerateTroops.
	/// </summary>
	private Vector3 GetDeltaPosition(ref float radius)
    {
        Vector3 direction = md.endPosition - md.startPosition;
        direction.Normalize();
		radius = CITY_RADIUS;
        Vector3 deltaPosition = direction * radius;
        return deltaPosition;
    }

	public void ReleaseTroops()
	{
		// Clears _marchView after destroying it, so repeated calls do nothing.
		if(_marchView != null && _marchView.gameObject != null)
		{
			_marchView.Dispose();
			Destroy(_marchView.gameObject);
			_marchView = null;
		}
	}
}
