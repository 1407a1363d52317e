/*
 * Drives the opening cinematic board. Start loads the introduction prefab under the 2D UI camera.
 * The other methods load talk prefabs, make troops attack, start or stop booms, and play animator
 * states. Retreat leads to ShowResult, which shows the result prefab after battletime seconds.
 * Finish then removes that prefab after showresulttime seconds and calls the manager's Terminate,
 * which in turn calls Dispose.
 */
using UnityEngine;
using System.Collections;
using UI;

public class OpeningCinematicController : MonoBehaviour {
	private const string introduce = "Prefab/OpeningCinematic/Introduce";
	private const string talk1path = "Prefab/OpeningCinematic/OpeningTalk1";
	private const string talk4path = "Prefab/OpeningCinematic/OpeningTalk4";
	private const string firename = "fx_city_fire";
	private const string resultpath = "Prefab/OpeningCinematic/OpeningResult";

	public Camera cinematicCamera;
	public Animator ctrlAnimator;
	public float battletime = 10f;
	public float showresulttime = 3f;
	GameObject go_introduce;

	void Start () {
		BeginIntroduce();
	}

	/// <summary>
	/// Activates the cinematic camera the first time, then plays the state "Action" plus the
	/// number; for example, 1 plays "Action1".
	/// </summary>
	public void PlayAction(int action)
	{
		if(!cinematicCamera.gameObject.activeSelf)
		{
			cinematicCamera.gameObject.SetActive(true);
		}
		ctrlAnimator.Play("Action" + action);
	}

	void StopIntroduce()
	{
		Destroy(go_introduce);
	}

	/// <summary>
	/// The loaded prefab is copied under the 2D UI camera and kept in go_introduce, so BeginTalk or
	/// StopIntroduce can destroy it later. The asset is unloaded once it has been copied.
	/// </summary>
	void BeginIntroduce()
	{
		AssetManager.Instance.LoadAsync(introduce,(obj,ret)=>
        {               
            if(ret)
            {   
				go_introduce = Utils.DuplicateGOB(obj as GameObject, UIManager.inst.ui2DCamera.transform);
                AssetManager.Instance.UnLoadAsset(introduce);
            }
        });
	}

	void BeginTalk()
	{
		AssetManager.Instance.LoadAsync(talk1path,(obj,ret)=>
        {               
			Utils.DuplicateGOB(obj as GameObject, UIManager.inst.ui2DCamera.transform);
            AssetManager.Instance.UnLoadAsset(talk1path);
        });
		// The introduction is destroyed here without waiting for the talk prefab's load callback.
		Destroy(go_introduce);
	}

	void ShangFeiTing()
	{
		AssetManager.Instance.LoadAsync(talk4path,(obj,ret)=>
        {               
			Utils.DuplicateGOB(obj as GameObject, UIManager.inst.ui2DCamera.transform);
            AssetManager.Instance.UnLoadAsset(talk4path);
        });
	}

	public void Retreat()
	{
		ctrlAnimator.Play("Retreat");
		transform.FindChild("knight").gameObject.SetActive(false);
		// Every boom under the board is stopped, so no pending effect appears after the retreat.
		OpeningBoom[] booms =  GetComponentsInChildren<OpeningBoom>();
		foreach(OpeningBoom ob in booms)
		{
			ob.StopBoom();
		}
		StartCoroutine(ShowResult());
	}

	void BeginFire()
	{
	}

	void BeginAttack()
	{
		OpeningTroopController[] otc =  GetComponentsInChildren<OpeningTroopController>();
		foreach(OpeningTroopController ot in otc)
		{
			ot.AttackTarget();
		}
		OpeningBoom[] booms =  GetComponentsInChildren<OpeningBoom>();
		foreach(OpeningBoom ob in booms)
		{
			ob.BeginBoom();
		}
		ctrlAnimator.Play("Attack");
	}

	void BeginZhuiji()
	{
		OpeningTroopController[] otc =  GetComponentsInChildren<OpeningTroopController>();
		foreach(OpeningTroopController ot in otc)
		{
			ot.StartCoroutine(ot.BeginMove());
		}
	}

	/// <summary>
	/// Waits battletime seconds, then swaps the cinematic camera for the result prefab under the 2D
	/// UI camera and hands that prefab to Finish.
	/// </summary>
	IEnumerator ShowResult()
	{
		yield return new WaitForSeconds(battletime);
		AssetManager.Instance.LoadAsync(resultpath,(obj,ret)=>
        {               
			cinematicCamera.gameObject.SetActive(false);
			GameObject go = Utils.DuplicateGOB(obj as GameObject, UIManager.inst.ui2DCamera.transform);				
            AssetManager.Instance.UnLoadAsset(resultpath);
			StartCoroutine(Finish(go));
        });
	}

	IEnumerator Finish(GameObject go)
	{
		yield return new WaitForSeconds(showresulttime);
		// Unparenting first removes the result from the camera's children at once, because Destroy
		// only takes effect at the end of the frame.
		go.transform.parent = null;
		Destroy(go);		
		OpeningCinematicManager.Instance.Terminate();
	}

	/// <summary>
	/// Terminate calls this before destroying the board. It calls ReleaseTroops on each troop
	/// controller, disables it, and stops any pending ShowResult or Finish.
	/// </summary>
	public void Dispose()
	{
		OpeningTroopController[] otc =  GetComponentsInChildren<OpeningTroopController>();
		foreach(OpeningTroopController ot in otc)
		{
			ot.ReleaseTroops();
			ot.enabled = false;
		}
		StopAllCoroutines();
	}


}
