/*
 * Shows a draggable marker for placing an alliance building on the map. The marker is tinted green
 * or red by whether its spot can take the building, and confirming it sends the placement request.
 * InitCamera must run before Setup or any drag, because positioning and camera panning use the
 * stored camera. Setup stores the building config id, moves the marker onto a world coordinate and
 * spawns a building preview under it. Drags run StartDragging, UpdateDragging, then StopDragging,
 * which snaps the marker to the coordinate under it. m_WorldLocation is refreshed on every tint
 * update and is read on confirm and by the error callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UI;
using DB;
using I2.Loc;

public class AllianceTurretHighlight : MonoBehaviour
{
    /// <summary>
    /// Margin by which the collider bounds count as touching an inset viewport edge in IsWalkCross.
    /// </summary>
    private const float POSITION_TOLERANCE = 0.001f;
    /// <summary>
    /// Minimum screen-space move a gesture needs before UpdateDragging acts on it.
    /// </summary>
    private const float MOVEMENT_TOLERANCE = 0.001f;

    /// <summary>
    /// Drag speed factor while the marker touches the inset viewport edge: at 0.5, a cursor move of
    /// 2 units moves the marker 1.
    /// </summary>
    public float WALK_CROSS_FACTOR = 0.5f;
    /// <summary>
    /// Insets, in world units, that GetViewport takes off the top, bottom, left and right of the
    /// camera viewport; AdjustCamera keeps the collider inside what remains.
    /// </summary>
    public float VIEWPORT_TOP = 1f;
    public float VIEWPORT_BOTTOM = 2.1f;
    public float VIEWPORT_LEFT = 1.5f;
    public float VIEWPORT_RIGHT = 1.5f;

    public delegate void OnConfirmCallback(Coordinate target);
    public delegate void OnCancelCallback();

    public SpriteRenderer Background;
    public BoxCollider2D Response;
    public UIButton PlaceFortress;
    public OnConfirmCallback OnConfirm;
    public OnCancelCallback OnCancel;

    /// <summary>
    /// Coordinate under the marker, recomputed from its local position in UpdateBackgroundColor.
    /// </summary>
    private WorldCoordinate m_WorldLocation;

    /// <summary>
    /// True only when the drag began on the Response collider; otherwise UpdateDragging and
    /// StopDragging ignore the gesture.
    /// </summary>
    private bool m_Dragging;
    /// <summary>
    /// World hit point of the last processed gesture, the base for the next drag delta.
    /// </summary>
    private Vector3 m_LastCursorPosition;
    /// <summary>
    /// Screen position of the last processed gesture, compared against MOVEMENT_TOLERANCE.
    /// </summary>
    private Vector2 m_LastScreenPosition;

    private TileCamera m_TileCamera;
    /// <summary>
    /// Config id from Setup, used for the name lookup and sent as config_id.
    /// </summary>
    private long m_BuildingConfigId;

    public void InitCamera(TileCamera tileCamera)
    {
        m_TileCamera = tileCamera;
    }

    /// <summary>
    /// Puts the marker at the target's pixel position with identity rotation and unit scale and
    /// refreshes the tint. Then it either centers the camera on the collider or pans only as far as
    /// needed to keep the bounds in view.
    /// </summary>
    private void SetLocation(WorldCoordinate target, bool keepTargetInCenter = false)
    {
        transform.localPosition = PVPMapData.MapData.ConvertWorldCoordinateToPixelPosition(target);
        transform.localRotation = Quaternion.identity;
        transform.localScale = Vector3.one;

        UpdateBackgroundColor();

        if (keepTargetInCenter)
        {
            AdjustCameraToTargetCenter();
        }
        else
        {
            AdjustCamera();
        }
    }

    /// <summary>
    /// The id is stored before anything else so a later confirm sends it; each call spawns another
    /// preview under this object.
    /// </summary>
    public void Setup(WorldCoordinate target, long internalID, bool keepTargetInCenter = false)
    {
        m_BuildingConfigId = internalID;
        SetLocation(target, keepTargetInCenter);
        GenerateBuilding();
    }

    /// <summary>
    /// Opens the confirmation popup and raises OnConfirm at once, before the player answers the
    /// popup or the server replies.
    /// </summary>
    public void OnConfirmPressed()
    {
        Coordinate target = PVPMapData.MapData.ConvertWorldCoordinateToKXY(m_WorldLocation);
        PlaceFortressAt(target);

        if (OnConfirm != null)
        {
            OnConfirm(target);
        }
    }

    public void OnCancelButtonPressed()
    {
        if (OnCancel != null)
        {
            OnCancel();
        }
    }

    /// <summary>
    /// Tests whether the world position of location falls inside the Response box.
    /// </summary>
    public bool IsCollide(WorldCoordinate location)
    {
        Vector3 point = PVPMapData.MapData.ConvertWorldCoordinateToWorldPosition(location);
        return TeleportHighlight.Box2DOverlapPoint(Response, new Vector2(point.x, point.y));
    }

    /* Dragging */
    public void StartDragging(DragGesture gesture)
    {
        // Both start positions are recorded even when the press misses the marker, but only a hit
        // sets m_Dragging.
        m_LastScreenPosition = gesture.Position;
        m_LastCursorPosition = m_TileCamera.GetWorldHitPoint(gesture.Position);
        WorldCoordinate location = PVPMapData.MapData.ConvertWorldPositionToWorldCoordinate(m_LastCursorPosition);
        m_Dragging = IsCollide(location);
    }

    public void UpdateDragging(DragGesture gesture)
    {
        if (m_Dragging)
        {
            Vector3 current = m_TileCamera.GetWorldHitPoint(gesture.Position);
            // Moves of MOVEMENT_TOLERANCE or less are skipped without touching the stored
            // positions, so small jitters accumulate until they pass the threshold.
            if (Vector3.Distance(m_LastScreenPosition, gesture.Position) > MOVEMENT_TOLERANCE)
            {
                m_LastScreenPosition = gesture.Position;
                Vector3 delta = current - m_LastCursorPosition;
                m_LastCursorPosition = current;

                // Example: with the bounds at the viewport edge and a cursor delta of (2, 0, 0),
                // the marker moves (1, 0, 0) at the default factor while AdjustCamera pans.
                float scaleFactor = IsWalkCross ? WALK_CROSS_FACTOR : 1f;
                transform.position = transform.position + scaleFactor * delta;

                // Clamped before tinting and camera panning, so both work from the final position.
                ClampPosition();

                UpdateBackgroundColor();
                AdjustCamera();
            }
        }
    }

    /// <summary>
    /// Pans the camera by the offset that brings the collider bounds back inside the inset
    /// viewport. An axis already inside gets an offset of 0.
    /// </summary>
    private void AdjustCamera()
    {
        Rect viewport = GetViewport();
        Rect bound = CalculateRange();
        Vector3 offset = Vector3.zero;

        float viewportLeft = viewport.min.x;
        float viewportRight = viewport.max.x;
        float viewportBottom = viewport.min.y;
        float viewportTop = viewport.max.y;

        if (bound.min.x < viewportLeft)
        {
            // Example: a bounds min.x of 3 against a viewport left of 4 gives offset.x = -1.
            offset.x = bound.min.x - viewportLeft;
        }
        // When the bounds are wider than the viewport, this right-side check overwrites the
        // left-side offset; the same holds for top over bottom.
        if (bound.max.x > viewportRight)
        {
            offset.x = bound.max.x - viewportRight;
        }
        if (bound.min.y < viewportBottom)
        {
            offset.y = bound.min.y - viewportBottom;
        }
        if (bound.max.y > viewportTop)
        {
            offset.y = bound.max.y - viewportTop;
        }

        m_TileCamera.Translate(offset);
    }

    /// <summary>
    /// Translates the camera by the gap between its position and the collider's position; z is
    /// zeroed so only x and y are passed.
    /// </summary>
    private void AdjustCameraToTargetCenter()
    {
        Vector3 cameraCenter = m_TileCamera.transform.position;
        Vector3 armyCenter = Response.transform.position;

        Vector3 offset = armyCenter - cameraCenter;
        offset.z = 0;

        m_TileCamera.Translate(offset);
    }

    /// <summary>
    /// True when any side of the collider bounds is within POSITION_TOLERANCE of, or beyond, the
    /// matching inset viewport edge.
    /// </summary>
    private bool IsWalkCross
    {
        get
        {
            Rect viewport = GetViewport();
            Rect bound = CalculateRange();

            float viewportLeft = viewport.min.x;
            float viewportRight = viewport.max.x;
            float viewportBottom = viewport.min.y;
            float viewportTop = viewport.max.y;

            return bound.min.x < viewportLeft + POSITION_TOLERANCE ||
                    bound.max.x > viewportRight - POSITION_TOLERANCE ||
                    bound.min.y < viewportBottom + POSITION_TOLERANCE ||
                    bound.max.y > viewportTop - POSITION_TOLERANCE;
        }
    }

    /// <summary>
    /// Example: a camera viewport of x 0..10 and y 0..10 with default insets gives x 1.5..8.5 and y
    /// 2.1..9. With no camera it returns an empty rect at the origin.
    /// </summary>
    private Rect GetViewport()
    {
        Rect retVal = new Rect();

        if (m_TileCamera != null)
        {
            Rect viewport = m_TileCamera.GetViewport();

            float left = viewport.min.x + VIEWPORT_LEFT;
            float right = viewport.max.x - VIEWPORT_RIGHT;
            float bottom = viewport.min.y + VIEWPORT_BOTTOM;
            float top = viewport.max.y - VIEWPORT_TOP;

            retVal.min = new Vector2(left, bottom);
            retVal.max = new Vector2(right, top);
        }

        return retVal;
    }

    /// <summary>
    /// Snaps the marker to the coordinate under its world position; SetLocation runs without
    /// centering, so the camera pans only if the bounds leave the viewport.
    /// </summary>
    public void StopDragging()
    {
        if (m_Dragging)
        {
            WorldCoordinate location = PVPMapData.MapData.ConvertWorldPositionToWorldCoordinate(transform.position);
            SetLocation(location);
        }
        m_Dragging = false;
    }

    /* Update Background */
    private void Update()
    {
        // Tint and button state are recomputed every frame, so tile or zone changes show even when
        // nothing is dragged.
        UpdateBackgroundColor();
    }

    /// <summary>
    /// A spot is placeable only if a tile reference exists, neither X nor Y is 0, and the tile type
    /// is Terrain or None.
    /// </summary>
    private static bool CanPlaceAt(Coordinate location)
    {
        TileData k = PVPMapData.MapData.GetReferenceAt(location);
        if (k == null || location.X == 0 || location.Y == 0)
        {
            return false;
        }
        return k.TileType == TileType.Terrain || k.TileType == TileType.None;
    }

    /// <summary>
    /// The tint and PlaceFortress.isEnabled follow a single test: the tile is placeable and lies
    /// inside one of the player's alliance zone borders.
    /// </summary>
    private void UpdateBackgroundColor()
    {
        Vector2 localPosition = transform.localPosition;
        m_WorldLocation = PVPMapData.MapData.ConvertPixelPositionToWorldCoordinate(localPosition);
        Coordinate target = PVPMapData.MapData.ConvertWorldCoordinateToKXY(m_WorldLocation);
        bool canPlace = CanPlaceAt(target) && Contains(target);
        Background.material.SetColor("_Color", canPlace ? Color.green : Color.red);
        PlaceFortress.isEnabled = canPlace;
    }

    /// <summary>
    /// Linear scan of the alliance's zone borders; an empty list gives false.
    /// </summary>
    private bool Contains(Coordinate p2)
    {
        List<ZoneBorderData> list = DBManager.inst.DB_ZoneBorder.GetZoneBordersByAllianceID(PlayerData.inst.allianceId);
        for (int i = 0; i < list.Count; i++)
        {
            ZoneBorderData data = list[i];
            if (data.Contains(p2))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Collider bounds as a 2D rect, dropping z.
    /// </summary>
    private Rect CalculateRange()
    {
        return new Rect()
        {
            min = Response.bounds.min,
            max = Response.bounds.max,
        };
    }

    /// <summary>
    /// Builds the drag limits from the tile corners at X,Y 1,1 and 1279,2559, keeping the K of the
    /// player's city location. The far corner supplies yMin and the origin supplies yMax.
    /// </summary>
    private Rect GetConstraint()
    {
        Coordinate coordinate = PlayerData.inst.CityData.Location;
        coordinate.X = 1;
        coordinate.Y = 1;
        Vector3 origin = PVPMapData.MapData.ConvertTileKXYToWorldPosition(coordinate);

        coordinate.X = 1279;
        coordinate.Y = 2559;
        Vector3 target = PVPMapData.MapData.ConvertTileKXYToWorldPosition(coordinate);

        return new Rect()
        {
            xMin = origin.x,
            xMax = target.x,
            yMin = target.y,
            yMax = origin.y,
        };
    }

    /// <summary>
    /// Clamps world x and y to the constraint and leaves z untouched.
    /// </summary>
    private void ClampPosition()
    {
        Rect constraint = GetConstraint();
        Vector3 position = transform.position;
        position.x = Mathf.Clamp(position.x, constraint.min.x, constraint.max.x);
        position.y = Mathf.Clamp(position.y, constraint.min.y, constraint.max.y);
        transform.position = position;
    }

    /// <summary>
    /// Returns without a popup if the config id has no entry. Otherwise it shows a confirmation
    /// naming the building, and only its Okay callback sends the placement request.
    /// </summary>
    private void PlaceFortressAt(Coordinate targetLocation)
    {
        AllianceBuildingStaticInfo info = ConfigManager.inst.DB_AllianceBuildings.Get(m_BuildingConfigId);
        if (info == null)
        {
            return;
        }
        string name = ScriptLocalization.Get(info.BuildName, true);

        string description = string.Format(ScriptLocalization.Get("alliance_buildings_confirm_placement_description", true), name);
        MessageBoxWith1Button.Parameter parameter = new MessageBoxWith1Button.Parameter();
        parameter.Title = ScriptLocalization.Get("id_uppercase_confirm", true);
        parameter.Content = description;
        parameter.Okay = ScriptLocalization.Get("id_uppercase_confirm", true);
        parameter.OkayCallback = delegate ()
        {
            Hashtable data = new Hashtable();
            data["k"] = targetLocation.K;
            data["x"] = targetLocation.X;
            data["y"] = targetLocation.Y;
            data["config_id"] = m_BuildingConfigId;
            // Sends the coordinate captured at confirm time, not the marker's position when Okay
            // is tapped.
            MessageHub.inst.GetPortByAction("Map:placeAllianceFortress").SendRequest(data, OnTeleportCallback, true);
        };
        UIManager.inst.OpenPopup("MessageBoxWith1Button", parameter);
    }

    /// <summary>
    /// Replies that are not a Hashtable are ignored. For error code 1400040 it refreshes the map
    /// block at the marker's current coordinate; other codes do nothing.
    /// </summary>
    private void OnTeleportCallback(bool ret, object orgData)
    {
        Hashtable returnData = orgData as Hashtable;

        if (returnData == null)
        {
            return;
        }

        if (returnData.ContainsKey("errno"))
        {
            int errorCode = 0;
            // An unparsable errno leaves errorCode at 0, which matches no case.
            int.TryParse(returnData["errno"].ToString(), out errorCode);

            switch (errorCode)
            {
                case 1400040:
                    Coordinate coord = PVPMapData.MapData.ConvertWorldCoordinateToKXY(m_WorldLocation);
                    Utils.RefreshBlock(coord, null);
                    break;
            }
        }
    }

    /// <summary>
    /// Spawns the prefab returned for argument 1 from the Fortress pool as a child centered on the
    /// marker, then resets its controller. Every sprite renderer, inactive ones included, moves to
    /// the HUD sorting layer with its order raised by 200, and the whole tree goes onto the
    /// TeleportUI layer.
    /// </summary>
    private void GenerateBuilding()
    {
        GameObject fortress = PrefabManagerEx.Instance.Spawn(
            MapUtils.GetAllianceBuildingPrefab(1),
            PVPSystem.Instance.Map.Fortress);

        // A failed spawn leaves the marker without a preview.
        if (fortress)
        {
            fortress.transform.parent = transform;
            fortress.transform.localPosition = Vector3.zero;
            fortress.transform.localRotation = Quaternion.identity;
            fortress.transform.localScale = Vector3.one;

            AllianceFortressController controller = fortress.GetComponent<AllianceFortressController>();
            controller.Reset();

            List<SpriteRenderer> renderers = new List<SpriteRenderer>();
            fortress.GetComponentsInChildren(true, renderers);
            int length = renderers.Count;
            for (int i = 0; i < length; ++i)
            {
                renderers[i].sortingOrder += 200;
                renderers[i].sortingLayerName = "HUD";
            }

            int layerIndex = LayerMask.NameToLayer("TeleportUI");
            NGUITools.SetLayer(fortress, layerIndex);
        }
    }
}
