/*
 * Passes an animation event's integer parameter to onFinished, if it is set.
 */
using UnityEngine;
using System;


public class OpeningCinematic:MonoBehaviour
{
	public Action<int> onFinished;
	void OnClipFinished(AnimationEvent obj)
	{
		if(onFinished != null)
		{
			onFinished(obj.intParameter);
		}
	}

}
