/*
 * Visual effect identified by a Guid, played on a transform or IVfxTarget, and able to pause,
 * resume and stop.
 */
using UnityEngine;

public interface IVfx
{
    long Guid { get; set; }

    GameObject gameObject { get; }

    bool IsAlive { get; }

    bool IsPlaying { get; }

    void Play(Transform target);

    void Play(IVfxTarget target);

    void Pause();

    void Resume();

    void Stop();

    void ResetSelf();
}
