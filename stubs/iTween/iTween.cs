// Stand-in for the iTween animation library: ValueTo moves a value over time and sends it to the
// object's "onupdate" method each frame and "oncomplete" at each end; Stop ends an object's tweens.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	/// <summary>Only linear easing is asked for by the game's code, and every tween here is linear.</summary>
	public enum EaseType
	{
		linear
	}

	public enum LoopType
	{
		none,
		pingPong
	}

	float from;
	float to = 1f;
	float time = 1f;
	LoopType loopType;
	string onUpdate;
	string onComplete;
	float elapsed;
	bool reversed;

	/// <summary>Pairs of name and value, as the tween functions take them.</summary>
	public static Hashtable Hash(params object[] args)
	{
		Hashtable hashTable = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2)
			hashTable[args[i]] = args[i + 1];
		return hashTable;
	}

	/// <summary>
	/// Moves a number from "from" to "to" in "time" seconds; "looptype" none or pingPong, as the
	/// enum or its name.
	/// </summary>
	public static void ValueTo(GameObject target, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.from = ToFloat(args["from"], 0f);
		tween.to = ToFloat(args["to"], 1f);
		tween.time = ToFloat(args["time"], 1f);
		if (args["looptype"] != null)
			tween.loopType = (LoopType)Enum.Parse(typeof(LoopType), args["looptype"].ToString(), true);
		tween.onUpdate = args["onupdate"] as string;
		tween.onComplete = args["oncomplete"] as string;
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

	void Update()
	{
		elapsed += Time.deltaTime;
		float percentage = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
		Send(onUpdate, Mathf.Lerp(from, to, reversed ? 1f - percentage : percentage));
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
