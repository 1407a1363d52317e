/*
 * Plays a catapult hit effect on this transform startTime seconds after BeginBoom. The effect's
 * handle is kept in vfxid, with -1 meaning none, so that StopBoom or a replay can delete the
 * effect first.
 */
using UnityEngine;
using System.Collections;

public class OpeningBoom : MonoBehaviour {
	public int startTime = 1;
	private long vfxid = -1;

	public void BeginBoom()
	{
		StartCoroutine(Boom());
	}

	public void StopBoom()
	{
		if(vfxid != -1)
		{
			VfxManager.Instance.Delete(vfxid);
			vfxid = -1;
		}
		StopAllCoroutines();		
	}

	public IEnumerator Boom()
	{
		yield return new WaitForSeconds(startTime);	
		if(vfxid != -1)
		{
			VfxManager.Instance.Delete(vfxid);
		}
		vfxid =VfxManager.Instance.CreateAndPlay("Prefab/VFX/SkillEffect/fx_catapult_hit_2",transform);
	}

}
