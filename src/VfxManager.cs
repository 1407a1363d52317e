using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays visual effects made from prefabs and hands out an id for each, by which it is removed.
/// </summary>
public class VfxManager
{
    /// <summary>
    /// The id given when the effect's prefab cannot be loaded; Delete ignores it.
    /// </summary>
    public const long INVALID_ID = -1;

    private static VfxManager _instance;

    public static VfxManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = new VfxManager();
            return _instance;
        }
    }

    private long _nextId = 1;
    private readonly Dictionary<long, GameObject> _effects = new Dictionary<long, GameObject>();

    /// <summary>
    /// Puts the effect under parent, at its origin, and starts its particles.
    /// </summary>
    public long CreateAndPlay(string path, Transform parent)
    {
        GameObject prefab = AssetManager.Instance.HandyLoad(path, typeof(GameObject)) as GameObject;
        if (prefab == null)
            return INVALID_ID;

        GameObject effect = Object.Instantiate(prefab) as GameObject;
        effect.transform.parent = parent;
        effect.transform.localPosition = Vector3.zero;
        effect.transform.localRotation = Quaternion.identity;
        effect.transform.localScale = prefab.transform.localScale;
        foreach (ParticleSystem particles in effect.GetComponentsInChildren<ParticleSystem>(true))
            particles.Play();

        long id = _nextId++;
        _effects.Add(id, effect);
        return id;
    }

    /// <summary>
    /// Makes the effect of the prefab at path without playing it; the caller plays it where it
    /// wants. The effect's Guid is its id here. Null when the prefab cannot be loaded or is not
    /// an effect.
    /// </summary>
    public IVfx Create(string path)
    {
        GameObject prefab = AssetManager.Instance.HandyLoad(path, typeof(GameObject)) as GameObject;
        if (prefab == null)
            return null;

        GameObject effect = Object.Instantiate(prefab) as GameObject;
        IVfx vfx = effect.GetComponent<IVfx>();
        if (vfx == null)
        {
            Object.Destroy(effect);
            return null;
        }
        long id = _nextId++;
        vfx.Guid = id;
        _effects.Add(id, effect);
        return vfx;
    }

    /// <summary>
    /// The effect of the id, or null when it is gone or is not an effect.
    /// </summary>
    public IVfx Get(long id)
    {
        GameObject effect;
        if (!_effects.TryGetValue(id, out effect) || effect == null)
            return null;
        return effect.GetComponent<IVfx>();
    }

    public IVfx GetVfxByGuid(long guid)
    {
        return Get(guid);
    }

    /// <summary>
    /// Like CreateAndPlay with a parent: the effect plays at the target's transform.
    /// </summary>
    public long CreateAndPlay(string path, IVfxTarget target)
    {
        return CreateAndPlay(path, target.transform);
    }

    public void Delete(IVfx vfx)
    {
        if (vfx != null)
            Delete(vfx.Guid);
    }

    public void Delete(long id)
    {
        GameObject effect;
        if (!_effects.TryGetValue(id, out effect))
            return;
        _effects.Remove(id);
        if (effect != null)
            Object.Destroy(effect);
    }
}
