using System;
using UnityEngine;

/// <summary>
/// Base of the views that show a march on the map. Init prepares the view, Setup gives it the
/// march to show, Show makes it visible and Dispose empties it again.
/// </summary>
public abstract class MarchView : MonoBehaviour
{
    protected MarchViewControler.Data _data;

    public MarchViewControler.Data Data
    {
        get { return _data; }
    }

    /// <summary>
    /// The view stays hidden until Show; callback runs once it is ready for Setup.
    /// </summary>
    public virtual void Init(Action callback)
    {
        gameObject.SetActive(false);
        if (callback != null)
            callback();
    }

    /// <summary>
    /// Builds the view of the march; callback runs once it is built.
    /// </summary>
    public abstract void Setup(MarchViewControler.Data data, bool immediately, Action callback);

    public virtual void Show()
    {
        gameObject.SetActive(true);
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Turns the march to face dir on the ground plane.
    /// </summary>
    public virtual void Rotate(Vector3 dir)
    {
        if (dir.x == 0f && dir.z == 0f)
            return;
        float angle = Mathf.Atan2(dir.x, dir.z) * Mathf.Rad2Deg;
        transform.rotation = Quaternion.Euler(0f, angle, 0f);
    }

    /// <summary>
    /// Plays an action of the march (0 is the attack) against a target at deltaPos from it, of
    /// the given radius.
    /// </summary>
    public abstract void Action(int action, Vector3 deltaPos, float radius);

    public virtual void Dispose()
    {
        _data = null;
    }
}
