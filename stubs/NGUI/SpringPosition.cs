// Stand-in for the NGUI toolkit's SpringPosition: glides its object's position towards target each
// frame, faster the higher the strength, and switches itself off (calling onFinished) on arrival.
using UnityEngine;

public class SpringPosition : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public bool worldSpace;
	public bool ignoreTimeScale;
	public OnFinished onFinished;

	void Update()
	{
		float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		Vector3 current = worldSpace ? transform.position : transform.localPosition;
		Vector3 next = Vector3.Lerp(current, target, 1f - Mathf.Exp(-strength * delta));
		if ((next - target).sqrMagnitude < 0.01f)
		{
			next = target;
			enabled = false;
		}
		if (worldSpace)
			transform.position = next;
		else
			transform.localPosition = next;
		if (!enabled && onFinished != null)
			onFinished();
	}

	/// <summary>Starts (or retargets) the spring on the object, in local space.</summary>
	public static SpringPosition Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPosition sp = go.GetComponent<SpringPosition>();
		if (sp == null)
			sp = go.AddComponent<SpringPosition>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		if (!sp.enabled)
			sp.enabled = true;
		return sp;
	}
}
