/*
 * Starts and stops entries of three inspector-filled arrays, particle systems, game objects and
 * audio sources, by index. Each public method takes a single int, asks the matching IsNullCheck
 * overload first, and silently does nothing when the array, the index or the element is missing.
 */
using UnityEngine;

public class AnimationEvents : MonoBehaviour
{
    public ParticleSystem[] particles;
    public GameObject[] gameObjects;
    public AudioSource[] audioSources;

    /// <summary>
    /// Returns true, meaning skip, when the array is null, the index is at or past Length, or the
    /// slot is empty. A negative index passes the Length test and then throws on the element read,
    /// so callers pass zero or more.
    /// </summary>
    bool IsNullCheck(ParticleSystem[] particleArray, int index)
    {
        if (particleArray != null && particleArray.Length > index && particleArray[index] != null) { return false; }
        return true;
    }

    bool IsNullCheck(GameObject[] gameObjectArray, int index)
    {
        if (gameObjectArray != null && gameObjectArray.Length > index && gameObjectArray[index] != null) { return false; }
        return true;
    }

    bool IsNullCheck(AudioSource[] audioSourceArray, int index)
    {
        if (audioSourceArray != null && audioSourceArray.Length > index && audioSourceArray[index] != null) { return false; }
        return true;
    }

    public void PlayParticleSystem(int particleIndex)
    {
        if (!IsNullCheck(particles, particleIndex)) { particles[particleIndex].Play(); }
    }

    public void StopParticleSystem(int particleIndex)
    {
        if (!IsNullCheck(particles, particleIndex)) { particles[particleIndex].Stop(); }
    }

    public void SetActiveGameObject(int gameObjectIndex)
    {
        if (!IsNullCheck(gameObjects, gameObjectIndex)) { gameObjects[gameObjectIndex].SetActive(true); }
    }

    public void SetInActiveGameObject(int gameObjectIndex)
    {
        if (!IsNullCheck(gameObjects, gameObjectIndex)) { gameObjects[gameObjectIndex].SetActive(false); }
    }

    public void PlayAudioClip(int audioIndex)
    {
        if (!IsNullCheck(audioSources, audioIndex)) { audioSources[audioIndex].Play(); }
    }

    public void StopAudioClip(int audioIndex)
    {
        if (!IsNullCheck(audioSources, audioIndex)) { audioSources[audioIndex].Stop(); }
    }
}
