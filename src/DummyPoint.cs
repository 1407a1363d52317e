using UnityEngine;

/// <summary>
/// An empty point in the scene that an effect can be played on, for effects that must stay at a
/// place while the object that caused them moves or goes away. Create places one, Destory removes
/// it.
/// </summary>
public class DummyPoint : MonoBehaviour, IVfxTarget
{
    public static DummyPoint Create(Vector3 position, Transform parent)
    {
        GameObject go = new GameObject("DummyPoint");
        go.transform.parent = parent;
        go.transform.position = position;
        return go.AddComponent<DummyPoint>();
    }

    public static void Destory(DummyPoint point)
    {
        point.transform.parent = null;
        Object.Destroy(point.gameObject);
    }

    /// <summary>
    /// The point has no named sub-points: every key gives the point itself.
    /// </summary>
    public Transform GetDummyPoint(string key)
    {
        return transform;
    }
}
