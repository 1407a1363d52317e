/*
 * Marker with an arrow sprite, a target coordinate and a target ID. UpdateArrow runs the position
 * step and then the direction step. A button press is forwarded to onHUDMarkerPressed.
 */
using System;
using UnityEngine;

public class HUDMarker : MonoBehaviour
{
    public UISprite arrow;

    public Action onHUDMarkerPressed;

    private Vector3 _position;

    private Coordinate _targetLocation;

    public Coordinate TargetLocation
    {
        get { return _targetLocation; }
        set { _targetLocation = value; }
    }

    private long _targetID;

    public long TargetID
    {
        get { return _targetID; }
        set { _targetID = value; }
    }

    public void UpdateArrow()
    {
        UpdatePosition();
        UpdateDirection();
    }

    private void UpdatePosition()
    {
    }

    private void UpdateDirection()
    {

    }

    public void OnButtonPressed()
    {
        // If no handler is set, the press is ignored.
        if (onHUDMarkerPressed != null)
        {
            onHUDMarkerPressed();
        }
    }
}
