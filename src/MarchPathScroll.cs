using UnityEngine;

/// <summary>
/// The line a march is drawn along: SetPath stretches it from the start to the end point. It
/// belongs to the marching troop and removes itself once that troop is gone.
/// </summary>
public class MarchPathScroll : MonoBehaviour
{
    /// <summary>
    /// The length of the path prefab at scale 1, in world units.
    /// </summary>
    public float m_UnitLength = 1f;

    private Transform m_Owner;
    private bool m_HasOwner;

    public void SetPath(Vector3 start, Vector3 end, Transform owner)
    {
        m_Owner = owner;
        m_HasOwner = owner != null;
        Vector3 delta = end - start;
        transform.position = start;
        transform.rotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(delta.y, delta.x) * Mathf.Rad2Deg);
        Vector3 scale = transform.localScale;
        scale.x = m_UnitLength > 0f ? delta.magnitude / m_UnitLength : delta.magnitude;
        transform.localScale = scale;
    }

    private void Update()
    {
        if (m_HasOwner && !m_Owner)
            Destroy(gameObject);
    }
}
