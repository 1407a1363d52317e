/*
 * Turns a two-finger drag into zoom. The current UI camera's orthographic size changes by 0.01 per
 * drag event, depending on whether the two touches moved apart or together since their previous
 * samples. Touch histories live in a static dictionary keyed by touch id, so every instance shares
 * them.
 */
using System.Collections.Generic;
using UnityEngine;

public class NGUIDragScale : MonoBehaviour
{
    public void OnDrag(Vector2 dir)
    {
        (dragPos[UICamera.currentTouchID]).Add(UICamera.lastTouchPosition);
        // Zoom only runs with exactly two tracked touches. Each touch needs at least two samples
        // so a previous distance exists.
        if (dragPos.Count == 2)
        {
            List<Vector2> dragPos0 = null;
            List<Vector2> dragPos1 = null;
            foreach (var pos in dragPos.Values)
            {
                if (dragPos0 == null)
                {
                    dragPos0 = pos;
                }
                else if (dragPos1 == null)
                {
                    dragPos1 = pos;
                }
            }
            if ((dragPos0 != null && dragPos0.Count >= 2) && (dragPos1 != null && dragPos1.Count >= 2))
            {
                float dis = Vector2.Distance(dragPos0[dragPos0.Count - 1], dragPos1[dragPos1.Count - 1]);
                float oldDis = Vector2.Distance(dragPos0[dragPos0.Count - 2], dragPos1[dragPos1.Count - 2]);
                float orthographicSize = UICamera.currentCamera.GetComponent<Camera>().orthographicSize;
                // Spreading the fingers shrinks the size, which zooms in. For example, 1.0 becomes
                // 0.99, and the clamp keeps it within 0.5 to 2.0.
                if (dis > oldDis)
                {
                    orthographicSize -= 0.01f;
                }
                else if (dis < oldDis)
                {
                    orthographicSize += 0.01f;
                }
                orthographicSize = Mathf.Clamp(orthographicSize, 0.5f, 2.0f);
                UICamera.currentCamera.GetComponent<Camera>().orthographicSize = orthographicSize;
            }
        }
    }

    public void OnDragStart()
    {
        // Dictionary.Add throws on an existing key, so any stale history for a reused touch id is
        // removed first.
        dragPos.Remove(UICamera.currentTouchID);
        dragPos.Add(UICamera.currentTouchID, new List<Vector2>());
        dragPos[UICamera.currentTouchID].Add(UICamera.lastTouchPosition);
    }

    public void OnDragEnd()
    {
        dragPos.Remove(UICamera.currentTouchID);
    }

    static Dictionary<int, List<Vector2>> dragPos = new Dictionary<int, List<Vector2>>();
}
