/*
 * Visual effect action for guard events, plus helpers that the guard states also use. Decode reads
 * the effect URI, a slash-separated child path and three vectors, then resolves the attach point
 * once, relative to the GameObject passed in. Process plays the effect at that point, or does
 * nothing if the path matched no child.
 */
using System.Collections;
using UnityEngine;

public class GuardActionVFX : GuardAction
{
	public string                   URI;
    public string                   XPath;
    public Vector3                  Position;
    public Vector3                  Rotation;
    public Vector3                  Scale;

    GameObject _attachPoint;

    public override void Decode(GameObject go, object orgData)
    {
        base.Decode(go, orgData);

        var data                   = orgData as Hashtable;
        DB.DatabaseTools.UpdateData(data, "URI", ref URI);
        DB.DatabaseTools.UpdateData(data, "XPath", ref XPath);

        Position  = GuardVFXHelper.ParseVector3(data["Position"]);
        Rotation  = GuardVFXHelper.ParseVector3(data["Rotation"]);
        Scale     = GuardVFXHelper.ParseVector3(data["Scale"]);

        // Resolved here rather than in Process, so every Process call reuses this object; a null
        // result means this action never plays an effect.
        _attachPoint = GuardVFXHelper.GetAttachPoint(go, XPath);
    }

    public override void Process(RoundPlayer player)
    {
        base.Process(player);

	    if (_attachPoint != null)
	    {
	        GuardVFXHelper.PlayVFX(URI, Position, Rotation, Scale, _attachPoint.transform);
	    }
	}
}

public static class GuardVFXHelper
{
    /// <summary>
    /// Expects a list of at least three items, and each item is turned to text and parsed. A value
    /// that fails to parse becomes 0, so ["1", "a", "2"] gives (1, 0, 2).
    /// </summary>
    public static Vector3 ParseVector3(object orgData)
    {
        var ret            = Vector3.zero;
        var dataArray      = orgData as ArrayList;
        float.TryParse(dataArray[0].ToString(), out ret.x);
        float.TryParse(dataArray[1].ToString(), out ret.y);
        float.TryParse(dataArray[2].ToString(), out ret.z);
        return ret;
    }

    /// <summary>
    /// An empty path returns go itself. Otherwise "Body/Hand" first looks for a direct child named
    /// "Body", then for that child's direct child "Hand".
    /// </summary>
    public static GameObject GetAttachPoint(GameObject go, string xpath)
    {
        if (string.IsNullOrEmpty(xpath))
        {
            return go;
        }
        var array = xpath.Split('/');
        var queue = new System.Collections.Generic.Queue<string>();
        for (int i = 0; i < array.Length; i++)
        {
            var item = array[i];
            queue.Enqueue(item);
        }
        return GetAttachPoint(go, queue);
    }

    public static void PlayVFX(string URI, Vector3 position, Vector3 rotation, Vector3 scale, Transform transform)
    {
        var sfx = VfxManager.Instance.Create(URI) as SimpleVfx;
	    if (sfx)
	    {
            sfx.offset      = position;
            sfx.rotation    = rotation;
            sfx.scale       = scale;

            // Attach receives the same offset, rotation and scale that were just set on the
            // effect's fields.
            sfx.Play(transform);
            sfx.Attach(transform, position, rotation, scale);
        }
        else
        {
            D.warn("[GuardVFXHelper]PlayVFX: a SimpleVfx should be attached. uri = {0}", URI);
        }
	}

    /// <summary>
    /// Only immediate children are searched, and the first one with an exactly equal name wins. If
    /// any segment matches no child, the whole lookup returns null.
    /// </summary>
    static GameObject GetAttachPoint(GameObject go, System.Collections.Generic.Queue<string> queue)
    {
        if (queue.Count == 0)
        {
            return go;
        }
        var name = queue.Dequeue();
        var transform = go.transform;
        var count = transform.childCount;
        for (int i = 0; i < count; i++)
        {
            var child = transform.GetChild(i);
            if (child.gameObject.name.Equals(name))
            {
                return GetAttachPoint(child.gameObject, queue);
            }
        }
        return null;
    }
}
