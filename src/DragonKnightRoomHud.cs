using System.Collections;
using UnityEngine;

/// <summary>
/// The room view of the dragon knight dungeon. It shakes when the guards are hit (strongly) or the
/// knight is hit (a little), and settles back where it was.
/// </summary>
public class DragonKnightRoomHud : MonoBehaviour
{
    public Transform shakeTarget;

    public float shakeTime = 0.4f;

    public float shakeStrength = 20f;

    public float smallShakeStrength = 8f;

    private Coroutine _shake;
    private Vector3 _origin;

    public void ShakeRoom()
    {
        Shake(shakeStrength);
    }

    public void SamllShakeRoom()
    {
        Shake(smallShakeStrength);
    }

    private void Shake(float strength)
    {
        Transform target = shakeTarget != null ? shakeTarget : transform;
        if (_shake != null)
        {
            StopCoroutine(_shake);
            target.localPosition = _origin;
        }
        _origin = target.localPosition;
        _shake = StartCoroutine(DoShake(target, strength));
    }

    private IEnumerator DoShake(Transform target, float strength)
    {
        float end = Time.time + shakeTime;
        while (Time.time < end)
        {
            target.localPosition = _origin + new Vector3(Random.Range(-strength, strength), Random.Range(-strength, strength), 0f);
            yield return null;
        }
        target.localPosition = _origin;
        _shake = null;
    }
}
