/*
 * Drives the particle systems under the effect through play, pause, resume and stop, and keeps the
 * playing and alive flags that IVfx exposes. Play places it in world space at the target plus
 * offset; Attach hangs it under a parent with local values. Stop clears both flags and asks
 * VfxManager to delete it by Guid. ResetSelf turns it back to alive and not playing, with its
 * local transform at defaults.
 */
using UnityEngine;

/// <summary>
/// An effect prefab that just plays its particles where it is put: Play places it at the target
/// moved by offset, Attach hangs it under a transform with a local position, rotation and scale.
/// Stop removes it through VfxManager.
/// </summary>
public class SimpleVfx : MonoBehaviour, IVfx
{
    public Vector3 offset = Vector3.zero;

    public Vector3 rotation = Vector3.zero;

    public Vector3 scale = Vector3.one;

    private bool _alive = true;
    private bool _playing;

    public long Guid { get; set; }

    public bool IsAlive
    {
        get { return _alive; }
    }

    public bool IsPlaying
    {
        get { return _playing; }
    }

    public void Play(Transform target)
    {
        // With no target, the effect stays where it is but still plays.
        if (target != null)
        {
            transform.position = target.position + offset;
            // The position is in world space, but rotation is set as local Euler angles.
            transform.localEulerAngles = rotation;
        }
        _playing = true;
        SetParticles(true);
    }

    public void Play(IVfxTarget target)
    {
        Play(target == null ? null : target.transform);
    }

    public void Attach(Transform parent, Vector3 position, Vector3 localRotation, Vector3 localScale)
    {
        // Passing false keeps local values, so the next three lines are relative to the parent.
        transform.SetParent(parent, false);
        transform.localPosition = position;
        transform.localEulerAngles = localRotation;
        transform.localScale = localScale;
    }

    public void Pause()
    {
        _playing = false;
        SetParticles(false);
    }

    public void Resume()
    {
        _playing = true;
        SetParticles(true);
    }

    public void Stop()
    {
        _playing = false;
        // Only ResetSelf makes the effect alive again.
        _alive = false;
        SetParticles(false);
        VfxManager.Instance.Delete(Guid);
    }

    public void ResetSelf()
    {
        _playing = false;
        _alive = true;
        SetParticles(false);
        transform.localPosition = Vector3.zero;
        transform.localEulerAngles = Vector3.zero;
        transform.localScale = Vector3.one;
    }

    private void SetParticles(bool play)
    {
        // Passing true includes inactive children; the search runs again on each call.
        ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>(true);
        for (int i = 0; i < particles.Length; i++)
        {
            if (play)
                particles[i].Play();
            else
                particles[i].Stop();
        }
    }
}
