using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scales an effect: each particle system under it gets its authored start size times
/// particleScale and, with alsoScaleGameobject, the GameObject gets its authored scale times
/// particleScale. A change of either field is applied on the next frame.
/// </summary>
public class ParticleScaler : MonoBehaviour
{
	public float particleScale = 1f;
	public bool alsoScaleGameobject = true;

	private float _appliedScale = 1f;
	private bool _appliedScaleGameobject;
	private Vector3 _authoredLocalScale;
	private Dictionary<ParticleSystem, float> _authoredStartSizes = new Dictionary<ParticleSystem, float>();

	void Awake()
	{
		_authoredLocalScale = transform.localScale;
		foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>(true))
		{
			_authoredStartSizes[system] = system.startSize;
		}
	}

	void Update()
	{
		if (particleScale == _appliedScale && alsoScaleGameobject == _appliedScaleGameobject)
			return;

		foreach (KeyValuePair<ParticleSystem, float> item in _authoredStartSizes)
		{
			if (item.Key != null)
				item.Key.startSize = item.Value * particleScale;
		}
		transform.localScale = alsoScaleGameobject ? _authoredLocalScale * particleScale : _authoredLocalScale;

		_appliedScale = particleScale;
		_appliedScaleGameobject = alsoScaleGameobject;
	}
}
