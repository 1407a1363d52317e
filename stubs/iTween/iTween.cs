// Stand-in for the iTween animation library: ValueTo moves a value over time and sends it to the
// object's "onupdate" method each frame and "oncomplete" at each end; ScaleTo grows or shrinks the
// object to a scale; Stop ends an object's tweens. Values follow the tween's ease curve.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeOutExpo,
		easeInOutBack
	}

	public enum LoopType
	{
		none,
		pingPong
	}

	float from;
	float to = 1f;
	float time = 1f;
	EaseType easeType = EaseType.linear;
	LoopType loopType;
	string onUpdate;
	string onComplete;
	float elapsed;
	bool reversed;
	bool scaling;
	Vector3 fromScale;
	Vector3 toScale;

	/// <summary>Pairs of name and value, as the tween functions take them.</summary>
	public static Hashtable Hash(params object[] args)
	{
		Hashtable hashTable = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2)
			hashTable[args[i]] = args[i + 1];
		return hashTable;
	}

	/// <summary>
	/// Moves a number from "from" to "to" in "time" seconds; "easetype" and "looptype" (none or
	/// pingPong) as the enum or its name.
	/// </summary>
	public static void ValueTo(GameObject target, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.from = ToFloat(args["from"], 0f);
		tween.to = ToFloat(args["to"], 1f);
		tween.time = ToFloat(args["time"], 1f);
		if (args["easetype"] != null)
			tween.easeType = (EaseType)Enum.Parse(typeof(EaseType), args["easetype"].ToString(), true);
		if (args["looptype"] != null)
			tween.loopType = (LoopType)Enum.Parse(typeof(LoopType), args["looptype"].ToString(), true);
		tween.onUpdate = args["onupdate"] as string;
		tween.onComplete = args["oncomplete"] as string;
	}

	/// <summary>Changes the object's local scale to scale in time seconds, with iTween's default ease.</summary>
	public static void ScaleTo(GameObject target, Vector3 scale, float time)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.scaling = true;
		tween.fromScale = target.transform.localScale;
		tween.toScale = scale;
		tween.time = time;
		tween.easeType = EaseType.easeOutExpo;
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			tween.enabled = false;
			Destroy(tween);
		}
	}

	static float ToFloat(object value, float fallback)
	{
		return value == null ? fallback : Convert.ToSingle(value);
	}

	/// <summary>Where the ease curve stands (0 at the start, 1 at the end) at share t of the time.</summary>
	static float Ease(EaseType type, float t)
	{
		switch (type)
		{
			case EaseType.easeOutExpo:
				return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
			case EaseType.easeInOutBack:
			{
				float s = 1.70158f * 1.525f;
				t *= 2f;
				if (t < 1f)
					return 0.5f * (t * t * ((s + 1f) * t - s));
				t -= 2f;
				return 0.5f * (t * t * ((s + 1f) * t + s) + 2f);
			}
			default:
				return t;
		}
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		float percentage = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
		float eased = Ease(easeType, reversed ? 1f - percentage : percentage);
		if (scaling)
			transform.localScale = fromScale + (toScale - fromScale) * eased;
		else
			Send(onUpdate, from + (to - from) * eased);
		if (percentage < 1f)
			return;
		switch (loopType)
		{
			case LoopType.none:
				enabled = false;
				Destroy(this);
				break;
			case LoopType.pingPong:
				elapsed = 0f;
				reversed = !reversed;
				break;
		}
		Send(onComplete, null);
	}

	void Send(string method, object value)
	{
		if (!string.IsNullOrEmpty(method))
			gameObject.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
	}
}
