using UnityEngine;

/// <summary>
/// Plays the battle sounds of the dragon knight scene, by asset path. A looping sound goes on
/// until it is stopped; a one-shot sound starts again from the beginning when played again.
/// </summary>
public class DragonKnightBattleAudio : MonoBehaviour
{
    public void Play(string path, bool loop)
    {
        if (loop)
        {
            AudioManager.Instance.PlaySound(path, true);
        }
        else
        {
            AudioManager.Instance.StopAndPlaySound(path);
        }
    }

    public void Stop(string path)
    {
        AudioManager.Instance.StopSound(path);
    }
}
