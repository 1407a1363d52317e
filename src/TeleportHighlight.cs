/*
 * Shows a movable four-tile footprint on the world map, where the player picks a destination for a
 * city teleport or a spot for an alliance building or world boss. Setup stores the mode and map
 * data, places the footprint, spawns a preview model and passes the mode to TeleportManager. Drag
 * gestures then move CityRoot, and every frame Update snaps the footprint to a grid collider,
 * recomputes its four tile coordinates, colours each tile and switches the action buttons for the
 * current mode. Confirming turns the top tile into a kingdom coordinate and, depending on the
 * mode, uses an item, buys one, casts an artifact skill or sends a server request, mostly after a
 * confirmation popup. Server replies go to shared callbacks that set CanDestroy and refresh the
 * map block when one error code comes back.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using DB;
using UI;
using Ixrafen.U3D.RemoteServices;


/// <summary>
/// InitCamera must be called before Setup, because SetLocation and dragging move the camera through
/// m_TileCamera, and GetViewport is the only member that checks it for null.
/// </summary>
public class TeleportHighlight : MonoBehaviour
{
    /// <summary>
    /// The shop-item constants (SHOPITEM_TELEPORT, KINGDOM_TELEPORT_BACK) are looked up with the
    /// ItemBag shop-ID calls. ALLIANCE_TELEPORT and FORTRESS_TELEPORT go through the plain item-ID
    /// calls (GetItemCount, UseItem).
    /// </summary>
    public const string SHOPITEM_TELEPORT = "shopitem_targettele"; // 高级传送符
    public const string ALLIANCE_TELEPORT = "item_alliancetele"; // 联盟传送符
    public const string FORTRESS_TELEPORT = "item_fortress_teleport"; // 要塞传送符
    public const string KINGDOM_TELEPORT_BACK = "shopitem_excalibur_war_tele_back"; // 返回王城传送符 

    /// <summary>
    /// POSITION_TOLERANCE pulls the viewport margins inward in IsWalkCross, so a footprint that
    /// only touches an edge already counts as crossing. MOVEMENT_TOLERANCE is the smallest screen
    /// move that UpdateDragging acts on.
    /// </summary>
    private const float POSITION_TOLERANCE = 0.001f;
    private const float MOVEMENT_TOLERANCE = 0.001f;

    /// <summary>
    /// Tile markers: Row1[0] is the top tile, Row1[1] the right, Row2[0] the left and Row2[1] the
    /// bottom. UpdateWorldCoords colours them green or red, so each array needs at least two
    /// entries.
    /// </summary>
    public SpriteRenderer[] Row1;
    public SpriteRenderer[] Row2;
    /// <summary>
    /// UpdateGrids checks these in order and snaps to the first one whose box contains Response's
    /// position. Response is the footprint's own collider: its bounds are the area kept inside the
    /// viewport, and drags only start on it.
    /// </summary>
    public BoxCollider2D[] Snap;
    public BoxCollider2D Response;
    /// <summary>
    /// CityRoot holds the preview model and is the object the drag moves. CityOrigin is the
    /// reference point that snap offsets are measured from, and ALLIANCE_WAR_TELEPORT hides it.
    /// </summary>
    public GameObject CityRoot;
    public GameObject CityOrigin;
    /// <summary>
    /// UpdateWorldCoords sets the visibility and enabled state of these buttons every frame,
    /// depending on the mode.
    /// </summary>
    public UIButton CancelButton;
    public UIButton UseTeleport;
    public UIButton UseArtifactTeleport;
    public UIButton BuyAndUseTeleport;
    public UIButton UseAllianceTeleport;
    public UIButton UseAllianceFortressTeleport;
    public UIButton PlaceFortress;
    public UIButton KingdomTeleport;
    public UIButton AllianceWarBackTeleportButton;
    public UIButton AllianceWarTeleportButton;
    /// <summary>
    /// Price shows the shop or pit teleport cost and turns red when it cannot be afforded. The two
    /// labels are the captions of the alliance war buttons.
    /// </summary>
    public UILabel Price;
    public UILabel LabelAllianceWarLeft;
    public UILabel LabelAllianceWarRight;

    public delegate void OnCancelCallback();
    public delegate void OnConfirmCallback(Coordinate target);
    /// <summary>
    /// OnConfirm gets the kingdom coordinate. OnConfirmPressed calls it as soon as TakeAction
    /// returns, even when TakeAction has only opened a popup and nothing has been sent yet.
    /// </summary>
    public OnConfirmCallback OnConfirm;
    public OnCancelCallback OnCancel;

    /// <summary>
    /// m_T is the footprint's top tile, and the other three are derived from it: L = (X-1, Y+1), R
    /// = (X+1, Y+1), B = (X, Y+2). For example, T (10,20) gives L (9,21), R (11,21) and B (10,22).
    /// </summary>
    private WorldCoordinate m_T;
    private WorldCoordinate m_L;
    private WorldCoordinate m_R;
    private WorldCoordinate m_B;

    /// <summary>
    /// m_Dragging becomes true only when a drag starts on the Response collider. The two cached
    /// positions, one in world hit space and one in screen space, let each update work out the
    /// movement since the previous one.
    /// </summary>
    private bool m_Dragging = false;
    private Vector3 m_LastCursorPosition;
    private Vector2 m_LastScreenPosition;

    private TileCamera m_TileCamera;
    private TeleportMode m_TeleportMode;
    private DynamicMapData m_MapData;
    private Transform m_Parent;
    /// <summary>
    /// Setup sets the count to 3 in the alliance and fortress teleport modes, and each finished
    /// toast lowers it by one. The showing flag blocks a second toast while one is on screen, so at
    /// most three appear.
    /// </summary>
    private int m_AllianceTeleportToastCount = 0;
    private bool m_AllianceTeleportToastShowing = false;
    /// <summary>
    /// For building placement this is an alliance building config ID. In PLACE_WORLD_BOSS,
    /// PlaceWorldBoss and GenerateWorldBoss use it as an item ID in DB_Items.
    /// </summary>
    private long m_AllianceBuildingID;

    /// <summary>
    /// While IsWalkCross holds, the drag movement is multiplied by WALK_CROSS_FACTOR; with 0.5 the
    /// footprint moves half as far as the finger while the camera follows. The VIEWPORT_* values
    /// are world-unit margins that GetViewport cuts from the camera viewport.
    /// </summary>
    public float WALK_CROSS_FACTOR = 0.5f;
    public float VIEWPORT_TOP = 1.0f;
    public float VIEWPORT_BOTTOM = 2.1f;
    public float VIEWPORT_LEFT = 1.5f;
    public float VIEWPORT_RIGHT = 1.5f;
    
    /// <summary>
    /// GetConstraint copies this and overwrites X and Y, so only its other fields, such as K,
    /// affect the clamp rectangle.
    /// </summary>
    private Coordinate m_InitialLocation;

    /// <summary>
    /// Outside code reads this flag. Setup clears it for the three alliance war modes, and it is
    /// set back to true by OnAllianceWarBackTeleport, AllianceWarEnterTeleport, AllianceWarTeleport
    /// and OnTeleportCallback.
    /// </summary>
    public bool CanDestroy = true;

    public void InitCamera(TileCamera tileCamera)
    {
        m_TileCamera = tileCamera;
    }

    /// <summary>
    /// The fields are assigned first because SetLocation and GenerateBuilding read m_MapData,
    /// m_Parent and m_AllianceBuildingID. For the teleport modes, data is expected to be the
    /// CityData used to choose the preview prefab.
    /// </summary>
    public void Setup(TeleportMode teleportMode, DynamicMapData mapData, Transform parent, WorldCoordinate target, long allianceBuildingID , object data = null, bool keepTargetInCenter = false)
    {
        m_TeleportMode = teleportMode;
        m_MapData = mapData;
        m_Parent = parent;
        m_AllianceBuildingID = allianceBuildingID;
        m_InitialLocation = m_MapData.ConvertWorldCoordinateToKXY(target);

        // The alliance and fortress modes cannot be dragged, so their tip toast is shown right
        // away and again each time the player tries to drag.
        if (m_TeleportMode == TeleportMode.ALLIANCE_TELEPORT)
        {
            m_AllianceTeleportToastCount = 3;
            ShowAllianceTeleportToast();
        }
        else if (m_TeleportMode == TeleportMode.FORTRESS_TELEPORT)
        {
            m_AllianceTeleportToastCount = 3;
            ShowAllianceFortressTeleportToast();
        }

        CanDestroy = teleportMode != TeleportMode.ALLIANCE_WAR_ENTER_TELEPORT && teleportMode != TeleportMode.ALLIANCE_WAR_TELEPORT && teleportMode != TeleportMode.ALLIANCE_WAR_BACK_TELEPORT;
        
        // With keepTargetInCenter the camera centres on the footprint. Otherwise it moves only as
        // far as needed to fit the footprint inside the viewport margins.
        SetLocation(target, keepTargetInCenter);
        GenerateBuilding(data);
        TeleportManager.Instance.SetTeleportMode(teleportMode);
    }

    public TeleportMode GetTeleportMode()
    {
        return m_TeleportMode;
    }

    /// <summary>
    /// Rotation and scale are reset along with position so that the converted pixel position maps
    /// exactly onto the tile grid. UpdateWorldCoords runs before the camera moves, so m_T matches
    /// the new position at once.
    /// </summary>
    void SetLocation(WorldCoordinate target, bool keepTargetInCenter = false)
    {
        transform.localPosition = m_MapData.ConvertWorldCoordinateToPixelPosition(target);
        transform.localRotation = Quaternion.identity;
        transform.localScale = Vector3.one;
        UpdateWorldCoords();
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
    /// m_T is recomputed every frame from the snapped transform, so the confirmed tile is the one
    /// whose highlight the player sees.
    /// </summary>
    public void OnConfirmPressed()
    {
        Coordinate targetLocation = m_MapData.ConvertWorldCoordinateToKXY(m_T);
        TakeAction(targetLocation);
        if (OnConfirm != null)
        {
            OnConfirm(targetLocation);
        }
    }
    /// <summary>
    /// In the enter mode this returns the view to the player's own city behind the cloud
    /// transition. In the alliance war mode it hands over to the PVP controller. In every mode it
    /// finishes by restoring the normal map mode and clearing the alliance war teleport flag.
    /// </summary>
    public void OnAllianceWarBackTeleport()
    {
        CanDestroy = true;
        if (m_TeleportMode == TeleportMode.ALLIANCE_WAR_ENTER_TELEPORT)
        {
            PVPSystem.Instance.Map.CurrentKXY = PlayerData.inst.playerCityData.cityLocation;
            PVPSystem.Instance.Map.GotoLocation(PlayerData.inst.playerCityData.cityLocation, false);
            // PokeCloud runs inside CoverCloud's completion callback, so auto zoom and touch input
            // come back only after both cloud steps have finished.
            UIManager.inst.Cloud.CoverCloud(delegate
            {
                UIManager.inst.Cloud.PokeCloud(delegate
                {
                    UIManager.inst.tileCamera.StartAutoZoom();

                    UIManager.inst.EnableUI2DTouchAndMouse();
                });

            });
            // The HUD is shown at once, without waiting for the cloud callbacks.
            UIManager.inst.publicHUD.ShowHUD();
        }
        else if (m_TeleportMode == TeleportMode.ALLIANCE_WAR_TELEPORT)
        {
            AllianceWarBackTeleport();
        }
        //回到原先的city对个视野
        PVPSystem.Instance.Map.EnterNormalMode();
        AllianceWarPayload.Instance.IsInAllianceWarTeleport = false;
    }

    public void OnAllianceWarTeleport()
    {
        // This takes the same path as the normal confirm, so TakeAction dispatches on the alliance
        // war mode.
        OnConfirmPressed();
    }

    /// <summary>
    /// This skips TakeAction, so OnConfirm fires only when the kingdom placement request succeeds
    /// (see KingdomTeleportAction).
    /// </summary>
    public void OnWarTeleport()
    {
        Coordinate targetLocation = m_MapData.ConvertWorldCoordinateToKXY(m_T);
        KingdomTeleportAction(targetLocation);
    }

    /// <summary>
    /// After the popup is confirmed, the target's k, x and y are sent. On success OnConfirm is
    /// called. On failure with a Hashtable reply, error code 1400040 refreshes that map block. An
    /// errno that does not parse leaves the value at 0, and nothing happens.
    /// </summary>
    void KingdomTeleportAction(Coordinate targetLocation)
    {
        MessageBoxWith1Button.Parameter parameter = new MessageBoxWith1Button.Parameter();
        parameter.Title = ScriptLocalization.Get("id_uppercase_teleport", true);
        parameter.Content = ScriptLocalization.Get("teleport_adv_confirm", true);
        parameter.Okay = ScriptLocalization.Get("id_uppercase_confirm", true);
        parameter.OkayCallback = () =>
        {
            Hashtable data = new Hashtable();
            data["k"] = targetLocation.K;
            data["x"] = targetLocation.X;
            data["y"] = targetLocation.Y;
            MessageHub.inst.GetPortByAction("city:placeInTargetKingdom").SendRequest(data, (ret, orgData) =>
            {
                if (ret)
                {
                    if (OnConfirm != null)
                    {
                        OnConfirm(targetLocation);
                    }
                    return;
                }

                Hashtable result = orgData as Hashtable;
                if (result == null)
                {
                    return;
                }

                if (result.ContainsKey("errno"))
                {
                    int errno = 0;
                    int.TryParse(result["errno"].ToString(), out errno);
                    if (errno == 1400040)
                    {
                        Utils.RefreshBlock(targetLocation);
                    }
                }
            }, true);
        };
        UIManager.inst.OpenPopup("MessageBoxWith1Button", parameter);
    }

    public void OnCancelButtonPressed()
    {
        if (OnCancel != null)
        {
            OnCancel();
        }
    }

    /// <summary>
    /// The world point is moved into the collider's local space, so the collider's rotation and
    /// scale are taken into account. It is then tested against a box centred on the offset. For
    /// example, offset (0,0) and size (2,1) give a rect from (-1,-0.5) to (1,0.5); Rect.Contains
    /// includes the min edges but not the max edges, so x = 1 is outside.
    /// </summary>
    public static bool Box2DOverlapPoint(BoxCollider2D collider, Vector2 point)
    {
        point = collider.transform.InverseTransformPoint(point);
        Rect rect = new Rect();
        rect.min = collider.offset - 0.5f * collider.size;
        rect.size = collider.size;
        return rect.Contains(point);
    }

    /// <summary>
    /// The tile is turned back into a world position and its z is dropped, so the test uses the
    /// tile's mapped position and not the raw cursor point.
    /// </summary>
    public bool IsCollide(WorldCoordinate location)
    {
        Vector3 p = m_MapData.ConvertWorldCoordinateToWorldPosition(location);
        return Box2DOverlapPoint(Response, new Vector2(p.x, p.y));
    }

    /// <summary>
    /// Alliance war modes ignore drags completely. Alliance and fortress teleports keep the
    /// footprint fixed and show their tip instead. In the other modes, a drag only grabs the
    /// footprint when the touched tile falls inside Response.
    /// </summary>
    public void StartDragging(DragGesture gesture)
    {
        if (m_TeleportMode == TeleportMode.ALLIANCE_WAR_BACK_TELEPORT
            || m_TeleportMode == TeleportMode.ALLIANCE_WAR_ENTER_TELEPORT
            || m_TeleportMode == TeleportMode.ALLIANCE_WAR_TELEPORT)
        {
            return;
        }

        //联盟传送不让拖拽显示
        if (m_TeleportMode == TeleportMode.ALLIANCE_TELEPORT)
        {
            ShowAllianceTeleportToast();
            return;
        }

        if(m_TeleportMode == TeleportMode.FORTRESS_TELEPORT)
        {
            ShowAllianceFortressTeleportToast();
            return;
        }
        
        // Both cached positions are set even when m_Dragging ends up false; UpdateDragging ignores
        // them until a grab succeeds.
        m_LastScreenPosition = gesture.Position;
        m_LastCursorPosition = m_TileCamera.GetWorldHitPoint(gesture.Position);
        WorldCoordinate targetLocation = m_MapData.ConvertWorldPositionToWorldCoordinate(m_LastCursorPosition);
        m_Dragging = IsCollide(targetLocation);
    }

    /// <summary>
    /// This does nothing once the count reaches zero or while another of these toasts is still
    /// showing.
    /// </summary>
    void ShowAllianceTeleportToast()
    {
         if (m_AllianceTeleportToastCount > 0 && !m_AllianceTeleportToastShowing)
         {
             m_AllianceTeleportToastShowing = true;
             string content = ScriptLocalization.Get("alliance_teleport_tip", true);
             UIManager.inst.toast.Show(content, OnAllianceTeleportToastFinished);
         }
    }
    void ShowAllianceFortressTeleportToast()
    {
        if (m_AllianceTeleportToastCount > 0 && !m_AllianceTeleportToastShowing)
        {
            m_AllianceTeleportToastShowing = true;
            string content = ScriptLocalization.Get("alliance_fortress_teleport_tip", true);
            UIManager.inst.toast.Show(content, OnAllianceTeleportToastFinished);
        }
    }
    /// <summary>
    /// This is the toast completion callback shared by both tip toasts. It frees the showing slot
    /// and uses up one of the remaining showings.
    /// </summary>
    void OnAllianceTeleportToastFinished()
    {
        m_AllianceTeleportToastShowing = false;
        m_AllianceTeleportToastCount--;
    }

    /// <summary>
    /// Updates happen only after the screen position moves more than MOVEMENT_TOLERANCE. The
    /// movement is the change in world hit point, not in screen pixels. For example, a hit-point
    /// change of (0.4,-0.2,0) while IsWalkCross holds moves CityRoot by (0.2,-0.1,0).
    /// </summary>
    public void UpdateDragging(DragGesture gesture)
    {
        if (m_Dragging)
        {
            Vector3 cursorPosition = m_TileCamera.GetWorldHitPoint(gesture.Position);
            if (Vector3.Distance(m_LastScreenPosition, gesture.Position) > MOVEMENT_TOLERANCE)
            {
                m_LastScreenPosition = gesture.Position;
                var delta = cursorPosition - m_LastCursorPosition;
                m_LastCursorPosition = cursorPosition;
                // IsWalkCross is checked before the move, against the footprint's current bounds.
                var factor = IsWalkCross ? WALK_CROSS_FACTOR : 1.0f;
                var position = CityRoot.transform.position + factor * delta;
                CityRoot.transform.position = position;
                // The order matters. Clamping comes before snapping so the snap sees the limited
                // position. Coordinates are recomputed after the snap so that m_T follows the
                // snapped transform. The camera moves last, using the final bounds.
                ClampPosition();
                UpdateGrids();
                UpdateWorldCoords();
                AdjustCamera();
            }
        }
    }

    /// <summary>
    /// This finds the smallest translation that brings Response's bounds back inside the shrunken
    /// viewport, and passes zero when they already fit. For example, viewport x 0..10 and bounds x
    /// 9..12 give delta.x = 2. If both sides of an axis overflow, the max-side check runs second
    /// and its value is the one kept.
    /// </summary>
    void AdjustCamera()
    {
        var viewport = GetViewport();
        var range = CalculateRange();
        var delta = Vector3.zero;
        var left = viewport.min.x;
        var right = viewport.max.x;
        var top = viewport.min.y;
        var bottom = viewport.max.y;
        if (range.min.x < left)
        {
            delta.x = range.min.x - left;
        }
        if (range.max.x > right)
        {
            delta.x = range.max.x - right;
        }
        if (range.min.y < top)
        {
            delta.y = range.min.y - top;
        }
        if (range.max.y > bottom)
        {
            delta.y = range.max.y - bottom;
        }
        m_TileCamera.Translate(delta);
    }

    /// <summary>
    /// Only x and y are moved to Response's position; z is zeroed so the camera keeps its depth.
    /// </summary>
    void AdjustCameraToTargetCenter()
    {
        var cameraPos = m_TileCamera.transform.position;
        var targetPos = Response.transform.position;
        var delta = targetPos - cameraPos;
        delta.z = 0;
        m_TileCamera.Translate(delta);
    }

    /// <summary>
    /// This is true when the footprint's bounds reach, or come within POSITION_TOLERANCE of, any
    /// margin of the shrunken viewport.
    /// </summary>
    bool IsWalkCross
    {
        get
        {
            var viewport = GetViewport();
            var range = CalculateRange();
            var left = viewport.min.x;
            var right = viewport.max.x;
            var top = viewport.min.y;
            var bottom = viewport.max.y;
            return range.min.x < left + POSITION_TOLERANCE
                || range.max.x > right - POSITION_TOLERANCE
                || range.min.y < top + POSITION_TOLERANCE
                || range.max.y > bottom - POSITION_TOLERANCE;
        }
    }

    /// <summary>
    /// The camera viewport is shrunk by the margins. VIEWPORT_BOTTOM raises min.y and VIEWPORT_TOP
    /// lowers max.y. For example, x -5..5 and y -3..4 become x -3.5..3.5 and y -0.9..3.0 with the
    /// default values. With no camera, an empty rect at the origin is returned.
    /// </summary>
    Rect GetViewport()
    {
        var result = new Rect();
        if (m_TileCamera != null)
        {
            var viewport = m_TileCamera.GetViewport();
            var left = viewport.min.x + VIEWPORT_LEFT;
            var right = viewport.max.x - VIEWPORT_RIGHT;
            var top = viewport.min.y + VIEWPORT_BOTTOM;
            var bottom = viewport.max.y - VIEWPORT_TOP;
            result.min = new Vector2(left, top);
            result.max = new Vector2(right, bottom);
        }
        return result;
    }

    /// <summary>
    /// CityRoot goes back to its local origin, and the footprint is rebuilt through SetLocation
    /// from the tile under its current position, which lines it up with that tile's exact pixel
    /// position. The flag is cleared even if no drag was active.
    /// </summary>
    public void StopDragging()
    {
        if (m_Dragging)
        {
            CityRoot.transform.localPosition = Vector3.zero;
            WorldCoordinate targetLocation = m_MapData.ConvertWorldPositionToWorldCoordinate(transform.position);
            SetLocation(targetLocation);
        }
        m_Dragging = false;
    }

    /// <summary>
    /// This runs every frame, not only while dragging, so snapping, tile colours and button states
    /// keep up with camera moves and inventory or map data changes.
    /// </summary>
    void Update()
    {
        UpdateGrids();
        UpdateWorldCoords();
    }

    /// <summary>
    /// A tile is rejected when there is no tile data or when X or Y is 0. Terrain and None tiles
    /// are accepted. Because &amp;&amp; binds tighter than ||, a WonderTree tile is accepted only
    /// when ignoreWonderArea is false.
    /// </summary>
    bool CanTeleport(Coordinate location, bool ignoreWonderArea = false)
    {
        var tileData = m_MapData.GetReferenceAt(location);
        if (tileData == null || location.X == 0 || location.Y == 0)
        {
            return false;
        }
        return (tileData.TileType == TileType.Terrain ||
            !ignoreWonderArea && tileData.TileType == TileType.WonderTree ||
            tileData.TileType == TileType.None);
    }

    /// <summary>
    /// The footprint jumps to whichever grid cell Response is over. CityRoot's world position is
    /// saved and written back afterwards, so the preview stays where it was dragged while its
    /// parent snaps. With no matching cell, both simply take CityRoot's position.
    /// </summary>
    void UpdateGrids()
    {
        var cityRootPos = CityRoot.transform.position;
        var resPos = Response.transform.position;
        BoxCollider2D collider = null;
        bool stop = false;
        for (int i = 0; i < Snap.Length; i++)
        {
            collider = Snap[i];
            if (Box2DOverlapPoint(collider, new Vector2(resPos.x, resPos.y)))
            {
                stop = true;
                break;
            }
        }
        if (stop)
        {
            // For example, a cell collider at (3.2,1.6) and CityOrigin at (3.0,1.5) move the
            // footprint by (0.2,0.1), which puts the origin onto the cell.
            var delta = collider.transform.position - CityOrigin.transform.position;
            var cityPos = transform.position + delta;
            transform.position = cityPos;
            CityRoot.transform.position = cityRootPos;
        }
        else
        {
            transform.position = cityRootPos;
            CityRoot.transform.position = cityRootPos;
        }
    }

    /// <summary>
    /// m_T comes from the local pixel position, so it depends on the transform's parent sharing the
    /// map's pixel space.
    /// </summary>
    void UpdateWorldCoords()
    {
        m_T = m_MapData.ConvertPixelPositionToWorldCoordinate(transform.localPosition);
        m_L = new WorldCoordinate(m_T.X - 1, m_T.Y + 1);
        m_R = new WorldCoordinate(m_T.X + 1, m_T.Y + 1);
        m_B = new WorldCoordinate(m_T.X, m_T.Y + 2);
        var targetLocation = m_MapData.ConvertWorldCoordinateToKXY(m_T);
        var targetLocationL = m_MapData.ConvertWorldCoordinateToKXY(m_L);
        var targetLocationR = m_MapData.ConvertWorldCoordinateToKXY(m_R);
        var targetLocationB = m_MapData.ConvertWorldCoordinateToKXY(m_B);
        // The placement modes pass true here, which makes CanTeleport reject WonderTree tiles. The
        // teleport modes pass false and accept them.
        bool ignoreWonderArea = m_TeleportMode == TeleportMode.PLACE_WORLD_BOSS || m_TeleportMode == TeleportMode.PLACE_FORTRESS || m_TeleportMode == TeleportMode.PLACE_WAREHOUSE
                                || m_TeleportMode == TeleportMode.PLACE_FARM || m_TeleportMode == TeleportMode.PLACE_SAWMILL || m_TeleportMode == TeleportMode.PLACE_MINE
                                || m_TeleportMode == TeleportMode.PLACE_HOUSE || m_TeleportMode == TeleportMode.PLACE_PORTAL || m_TeleportMode == TeleportMode.PLACE_HOSPITAL || m_TeleportMode == TeleportMode.PLACE_DRAGON_ALTAR || m_TeleportMode == TeleportMode.PLACE_VALHALLA;

        
        // Alliance building modes need each tile to be both of a valid type and inside one of the
        // player's alliance zone borders. A tile shows green only when both checks pass, and the
        // place button is enabled only when all eight checks pass.
        if (m_TeleportMode == TeleportMode.PLACE_WAREHOUSE || m_TeleportMode == TeleportMode.PLACE_FARM || m_TeleportMode == TeleportMode.PLACE_SAWMILL
            || m_TeleportMode == TeleportMode.PLACE_MINE || m_TeleportMode == TeleportMode.PLACE_HOUSE || m_TeleportMode == TeleportMode.PLACE_PORTAL
            || m_TeleportMode == TeleportMode.PLACE_HOSPITAL || m_TeleportMode == TeleportMode.PLACE_DRAGON_ALTAR || m_TeleportMode == TeleportMode.PLACE_VALHALLA)
        {
            var targetLocation1 = m_MapData.ConvertWorldCoordinateToKXY(m_T);
            var targetLocationL1 = m_MapData.ConvertWorldCoordinateToKXY(m_L);
            var targetLocationR1 = m_MapData.ConvertWorldCoordinateToKXY(m_R);
            var targetLocationB1 = m_MapData.ConvertWorldCoordinateToKXY(m_B);
            var tileData = CanTeleport(targetLocation, ignoreWonderArea);
            var tileDataL = CanTeleport(targetLocationL, ignoreWonderArea);
            var tileDataR = CanTeleport(targetLocationR, ignoreWonderArea);
            var tileDataB = CanTeleport(targetLocationB, ignoreWonderArea);
            var t = Contains(targetLocation1);
            var l = Contains(targetLocationL1);
            var r = Contains(targetLocationR1);
            var b = Contains(targetLocationB1);
            Row1[0].material.SetColor("_Color", tileData && t ? Color.green : Color.red);
            Row1[1].material.SetColor("_Color", tileDataR && r ? Color.green : Color.red);
            Row2[0].material.SetColor("_Color", tileDataL && l ? Color.green : Color.red);
            Row2[1].material.SetColor("_Color", tileDataB && b ? Color.green : Color.red);
            UseAllianceTeleport.gameObject.SetActive(false);
            UseAllianceFortressTeleport.gameObject.SetActive(false);
            UseTeleport.gameObject.SetActive(false);
            UseArtifactTeleport.gameObject.SetActive(false);
            BuyAndUseTeleport.gameObject.SetActive(false);
            PlaceFortress.gameObject.SetActive(true);
            KingdomTeleport.gameObject.SetActive(false);
            AllianceWarBackTeleportButton.gameObject.SetActive(false);
            AllianceWarTeleportButton.gameObject.SetActive(false);
            bool canPlaceFort = tileData && tileDataL && tileDataR && tileDataB && t && l && r && b && true;
            PlaceFortress.isEnabled = canPlaceFort;
        }
        else
        {
            // The other modes colour the tiles by tile type only; zone membership is not checked.
            Row1[0].material.SetColor("_Color", CanTeleport(targetLocation, ignoreWonderArea) ? Color.green : Color.red);
            Row1[1].material.SetColor("_Color", CanTeleport(targetLocationR, ignoreWonderArea) ? Color.green : Color.red);
            Row2[0].material.SetColor("_Color", CanTeleport(targetLocationL, ignoreWonderArea) ? Color.green : Color.red);
            Row2[1].material.SetColor("_Color", CanTeleport(targetLocationB, ignoreWonderArea) ? Color.green : Color.red);
        }

        // The artifact comes before the item, and the item before buying, matching the order
        // TakeAction uses. At most one of the three buttons is visible: for example, owning the
        // item but no usable artifact shows UseTeleport.
        if (m_TeleportMode == TeleportMode.ADVANCE_TELEPORT)
        {
            UseAllianceTeleport.gameObject.SetActive(false);
            UseAllianceFortressTeleport.gameObject.SetActive(false);
            UseTeleport.gameObject.SetActive(HasAdvanceTeleport() && !HasArtifactTeleport());
            UseArtifactTeleport.gameObject.SetActive(HasArtifactTeleport());
            BuyAndUseTeleport.gameObject.SetActive(!HasAdvanceTeleport() && !HasArtifactTeleport());
            PlaceFortress.gameObject.SetActive(false);
            KingdomTeleport.gameObject.SetActive(false);
            AllianceWarBackTeleportButton.gameObject.SetActive(false);
            AllianceWarTeleportButton.gameObject.SetActive(false);
            bool tileData = CanTeleport(targetLocation) && CanTeleport(targetLocationL) && CanTeleport(targetLocationR) && CanTeleport(targetLocationB);
            UseTeleport.isEnabled = tileData;
            UseArtifactTeleport.isEnabled = tileData;
            BuyAndUseTeleport.isEnabled = tileData;
            Price.color = CanBuyAdvancedTeleport() ? Color.white : Color.red;
            Price.text = ItemBag.Instance.GetShopItemPrice(SHOPITEM_TELEPORT).ToString();
        }
        else if (m_TeleportMode == TeleportMode.WORLD_TELEPORT)
        {
            UseAllianceTeleport.gameObject.SetActive(false);
            UseAllianceFortressTeleport.gameObject.SetActive(false);
            UseTeleport.gameObject.SetActive(false);
            UseArtifactTeleport.gameObject.SetActive(false);
            BuyAndUseTeleport.gameObject.SetActive(false);
            PlaceFortress.gameObject.SetActive(false);
            KingdomTeleport.gameObject.SetActive(true);
            CancelButton.gameObject.SetActive(false);
            AllianceWarBackTeleportButton.gameObject.SetActive(false);
            AllianceWarTeleportButton.gameObject.SetActive(false);
            var tileData = CanTeleport(targetLocation) && CanTeleport(targetLocationL) && CanTeleport(targetLocationR) && CanTeleport(targetLocationB);
            KingdomTeleport.isEnabled = tileData;
        }
        else if (m_TeleportMode == TeleportMode.KINGDOM_TELEPORT_BACK)
        {
            UseAllianceTeleport.gameObject.SetActive(false);
            UseAllianceFortressTeleport.gameObject.SetActive(false);
            UseTeleport.gameObject.SetActive(HasKingdomTeleportBack());
            UseArtifactTeleport.gameObject.SetActive(false);
            BuyAndUseTeleport.gameObject.SetActive(!HasKingdomTeleportBack());
            PlaceFortress.gameObject.SetActive(false);
            KingdomTeleport.gameObject.SetActive(false);
            AllianceWarBackTeleportButton.gameObject.SetActive(false);
            AllianceWarTeleportButton.gameObject.SetActive(false);
            var tileData = CanTeleport(targetLocation) && CanTeleport(targetLocationL) && CanTeleport(targetLocationR) && CanTeleport(targetLocationB);
            UseTeleport.isEnabled = tileData;
            UseArtifactTeleport.isEnabled = tileData;
            BuyAndUseTeleport.isEnabled = tileData;
            Price.color = CanBuyKingdomTeleportBack() ? Color.white : Color.red;
            Price.text = ItemBag.Instance.GetShopItemPrice(KINGDOM_TELEPORT_BACK).ToString();
        }
        else if (m_TeleportMode == TeleportMode.ALLIANCE_WAR_ENTER_TELEPORT)
        {
            UseAllianceTeleport.gameObject.SetActive(false);
            UseAllianceFortressTeleport.gameObject.SetActive(false);
            UseTeleport.gameObject.SetActive(false);
            UseArtifactTeleport.gameObject.SetActive(false);
            BuyAndUseTeleport.gameObject.SetActive(false);
            PlaceFortress.gameObject.SetActive(false);
            KingdomTeleport.gameObject.SetActive(false);
            CancelButton.gameObject.SetActive(false);
            AllianceWarBackTeleportButton.gameObject.SetActive(true);
            AllianceWarTeleportButton.gameObject.SetActive(true);
            AllianceWarBackTeleportButton.isEnabled = true;
            AllianceWarTeleportButton.isEnabled = true;
            LabelAllianceWarLeft.text = Utils.XLAT("id_uppercase_cancel");
            LabelAllianceWarRight.text = Utils.XLAT("id_uppercase_teleport");
        }
        else if (m_TeleportMode == TeleportMode.ALLIANCE_WAR_TELEPORT)
        {
            UseAllianceTeleport.gameObject.SetActive(false);
            UseAllianceFortressTeleport.gameObject.SetActive(false);
            UseTeleport.gameObject.SetActive(false);
            UseArtifactTeleport.gameObject.SetActive(false);
            BuyAndUseTeleport.gameObject.SetActive(false);
            PlaceFortress.gameObject.SetActive(false);
            KingdomTeleport.gameObject.SetActive(false);
            CancelButton.gameObject.SetActive(false);
            AllianceWarBackTeleportButton.gameObject.SetActive(true);
            AllianceWarTeleportButton.gameObject.SetActive(true);
            CityOrigin.SetActive(false);
            CitadelSystem.inst.ForceHide();
            AllianceWarBackTeleportButton.isEnabled = true;
            AllianceWarTeleportButton.isEnabled = true;
            LabelAllianceWarLeft.text = Utils.XLAT("id_uppercase_return_home");
            LabelAllianceWarRight.text = Utils.XLAT("alliance_fort_place_fort_button");
        }
        else if (m_TeleportMode == TeleportMode.ALLIANCE_WAR_BACK_TELEPORT)
        {
            UseAllianceTeleport.gameObject.SetActive(false);
            UseAllianceFortressTeleport.gameObject.SetActive(false);
            UseTeleport.gameObject.SetActive(false);
            UseArtifactTeleport.gameObject.SetActive(false);
            BuyAndUseTeleport.gameObject.SetActive(false);
            PlaceFortress.gameObject.SetActive(false);
            KingdomTeleport.gameObject.SetActive(true);
            CancelButton.gameObject.SetActive(false);
            AllianceWarBackTeleportButton.gameObject.SetActive(false);
            AllianceWarTeleportButton.gameObject.SetActive(false);
            KingdomTeleport.isEnabled = true;
        }
        else if (m_TeleportMode == TeleportMode.ALLIANCE_TELEPORT)
        {
            UseAllianceTeleport.gameObject.SetActive(true);
            UseAllianceFortressTeleport.gameObject.SetActive(false);
            UseTeleport.gameObject.SetActive(false);
            UseArtifactTeleport.gameObject.SetActive(false);
            BuyAndUseTeleport.gameObject.SetActive(false);
            PlaceFortress.gameObject.SetActive(false);
            KingdomTeleport.gameObject.SetActive(false);
            AllianceWarBackTeleportButton.gameObject.SetActive(false);
            AllianceWarTeleportButton.gameObject.SetActive(false);
            var tileData = CanTeleport(targetLocation) && CanTeleport(targetLocationL) && CanTeleport(targetLocationR) && CanTeleport(targetLocationB);
            UseAllianceTeleport.isEnabled = tileData && HasAllianceTeleport();

        }
        else if (m_TeleportMode == TeleportMode.FORTRESS_TELEPORT)
        {
            UseAllianceTeleport.gameObject.SetActive(false);
            UseAllianceFortressTeleport.gameObject.SetActive(true);
            UseTeleport.gameObject.SetActive(false);
            UseArtifactTeleport.gameObject.SetActive(false);
            BuyAndUseTeleport.gameObject.SetActive(false);
            PlaceFortress.gameObject.SetActive(false);
            KingdomTeleport.gameObject.SetActive(false);
            AllianceWarBackTeleportButton.gameObject.SetActive(false);
            AllianceWarTeleportButton.gameObject.SetActive(false);
            var tileData = CanTeleport(targetLocation) && CanTeleport(targetLocationL) && CanTeleport(targetLocationR) && CanTeleport(targetLocationB);
            UseAllianceFortressTeleport.isEnabled = tileData && HasFortressTeleport();
        }
        else if (m_TeleportMode == TeleportMode.PLACE_FORTRESS)
        {
            UseAllianceTeleport.gameObject.SetActive(false);
            UseAllianceFortressTeleport.gameObject.SetActive(false);
            UseTeleport.gameObject.SetActive(false);
            UseArtifactTeleport.gameObject.SetActive(false);
            BuyAndUseTeleport.gameObject.SetActive(false);
            PlaceFortress.gameObject.SetActive(true);
            KingdomTeleport.gameObject.SetActive(false);
            AllianceWarBackTeleportButton.gameObject.SetActive(false);
            AllianceWarTeleportButton.gameObject.SetActive(false);
            var tileData = CanTeleport(targetLocation, ignoreWonderArea) && CanTeleport(targetLocationL, ignoreWonderArea) && CanTeleport(targetLocationR, ignoreWonderArea) && CanTeleport(targetLocationB, ignoreWonderArea);
            PlaceFortress.isEnabled = tileData;
        }
        else if (m_TeleportMode == TeleportMode.PLACE_WORLD_BOSS)
        {
            UseAllianceTeleport.gameObject.SetActive(false);
            UseAllianceFortressTeleport.gameObject.SetActive(false);
            UseTeleport.gameObject.SetActive(false);
            UseArtifactTeleport.gameObject.SetActive(false);
            BuyAndUseTeleport.gameObject.SetActive(false);
            PlaceFortress.gameObject.SetActive(true);
            KingdomTeleport.gameObject.SetActive(false);
            AllianceWarBackTeleportButton.gameObject.SetActive(false);
            AllianceWarTeleportButton.gameObject.SetActive(false);
            var tileData = CanTeleport(targetLocation, ignoreWonderArea) && CanTeleport(targetLocationL, ignoreWonderArea) && CanTeleport(targetLocationR, ignoreWonderArea) && CanTeleport(targetLocationB, ignoreWonderArea);
            PlaceFortress.isEnabled = tileData;
        }
        else if (m_TeleportMode == TeleportMode.ADVANCE_PIT_TELEPORT)
        {
            UseAllianceTeleport.gameObject.SetActive(false);
            UseAllianceFortressTeleport.gameObject.SetActive(false);
            UseTeleport.gameObject.SetActive(false);
            UseArtifactTeleport.gameObject.SetActive(false);
            BuyAndUseTeleport.gameObject.SetActive(true);
            PlaceFortress.gameObject.SetActive(false);
            KingdomTeleport.gameObject.SetActive(false);
            AllianceWarBackTeleportButton.gameObject.SetActive(false);
            AllianceWarTeleportButton.gameObject.SetActive(false);
            var tileData = CanTeleport(targetLocation) && CanTeleport(targetLocationL) && CanTeleport(targetLocationR) && CanTeleport(targetLocationB);
            UseTeleport.isEnabled = tileData;
            UseArtifactTeleport.isEnabled = tileData;
            BuyAndUseTeleport.isEnabled = tileData;
            Price.color = CanBuyAdvancePitTeleport() ? Color.white : Color.red;
            Price.text = PitExplorePayload.Instance.PitTeleportCost.ToString();
        }
    }

    /// <summary>
    /// Zone borders are fetched again on every call for the player's current alliance, which means
    /// four times per frame in the building modes. An empty list gives false.
    /// </summary>
    bool Contains(Coordinate p2)
    {
        List<ZoneBorderData> borders = DBManager.inst.DB_ZoneBorder.GetZoneBordersByAllianceID(PlayerData.inst.allianceId);
        for (int i = 0; i < borders.Count; i++)
        {
            var etBorderData = borders[i];
            if (etBorderData.Contains(p2))
            {
                return true;
            }
        }

        return false;
    }

    static bool HasAdvanceTeleport()
    {
        var result = ItemBag.Instance.GetItemCountByShopID(SHOPITEM_TELEPORT) > 0;
        return result;
    }

    static bool HasArtifactTeleport()
    {
        // The artifact is usable only when it is equipped on the player's hero record and also
        // available. With no hero record, the result is false.
        long artifact_id = PlayerData.inst.playerCityData.GetSpecificArtifact("space_sword");
        HeroData hero = DBManager.inst.DB_hero.Get(PlayerData.inst.uid);
        if (hero != null)
        {
            return hero.IsArtifactEquiped(artifact_id) && PlayerData.inst.playerCityData.HasAvailableArtifact(artifact_id);
        }

        return false;
    }

    static public bool HasAllianceTeleport()
    {
        var result = ItemBag.Instance.GetItemCount(ALLIANCE_TELEPORT) > 0;
        return result;
    }

    static bool HasKingdomTeleportBack()
    {
        var result = ItemBag.Instance.GetItemCountByShopID(KINGDOM_TELEPORT_BACK) > 0;
        return result;
    }

    static public bool HasFortressTeleport()
    {
        var result = ItemBag.Instance.GetItemCount(FORTRESS_TELEPORT) > 0;
        return result;
    }

    static bool CanBuyAdvancedTeleport()
    {
        return ItemBag.Instance.CheckCanBuyShopItem(SHOPITEM_TELEPORT);
    }

    static bool CanBuyKingdomTeleportBack()
    {
        return ItemBag.Instance.CheckCanBuyShopItem(KINGDOM_TELEPORT_BACK);
    }
    static bool CanBuyFortressTeleport()
    {
        return ItemBag.Instance.CheckCanBuyShopItem(FORTRESS_TELEPORT);
    }
    /// <summary>
    /// Having exactly the cost is enough, because the comparison is &gt;=.
    /// </summary>
    static public bool CanBuyAdvancePitTeleport()
    {
        return PlayerData.inst.hostPlayer.Currency >= PitExplorePayload.Instance.PitTeleportCost;
    }

    /// <summary>
    /// This is Response's world-space bounding box reduced to x and y; AdjustCamera and IsWalkCross
    /// compare it with the viewport.
    /// </summary>
    Rect CalculateRange()
    {
        return new Rect
        {
            min = Response.bounds.min,
            max = Response.bounds.max
        };
    }

    /// <summary>
    /// The clamp area spans from tile (1,1) to tile (1279,2559) in the initial kingdom. The minimum
    /// y comes from the bottom-right corner and the maximum y from the upper-left corner, so the
    /// rectangle is valid when the world y of the bottom row is lower.
    /// </summary>
    Rect GetConstraint()
    {
        Coordinate upperLeft = m_InitialLocation;
        upperLeft.X = 1;
        upperLeft.Y = 1;
        var upperLeftPos = m_MapData.ConvertTileKXYToWorldPosition(upperLeft);
        Coordinate bottomRight = m_InitialLocation;
        bottomRight.X = 1279;
        bottomRight.Y = 2559;
        var bottomRightPos = m_MapData.ConvertTileKXYToWorldPosition(bottomRight);
        return new Rect
        {
            xMin = upperLeftPos.x,
            xMax = bottomRightPos.x,
            yMin = bottomRightPos.y,
            yMax = upperLeftPos.y
        };
    }

    /// <summary>
    /// Only CityRoot's world x and y are limited; z is left as it is.
    /// </summary>
    void ClampPosition()
    {
        var bounds = GetConstraint();
        var position = CityRoot.transform.position;
        position.x = Mathf.Clamp(position.x, bounds.min.x, bounds.max.x);
        position.y = Mathf.Clamp(position.y, bounds.min.y, bounds.max.y);
        CityRoot.transform.position = position;
    }

    /// <summary>
    /// Each mode is sent to its action. Advance teleport tries the artifact, then the owned item,
    /// then a purchase, in the same order the buttons use. Modes with no branch here, such as
    /// WORLD_TELEPORT and BEGINNER_TELEPORT, do nothing.
    /// </summary>
    void TakeAction(Coordinate targetLocation)
    {
        if (m_TeleportMode == TeleportMode.ADVANCE_TELEPORT)
        {
            if (HasArtifactTeleport())
            {
                ArtifactTeleport(targetLocation);
            }
            else if (HasAdvanceTeleport())
            {
                AdvanceTeleport(targetLocation);
            }
            else
            {
                BuyAndAdvanceTeleport(targetLocation);
            }
        }
        else if (m_TeleportMode == TeleportMode.KINGDOM_TELEPORT_BACK)
        {
            if (HasKingdomTeleportBack())
            {
                KingdomTeleportBack(targetLocation);
            }
            else
            {
                BuyAndKingdomTeleportBack(targetLocation);
            }
        }
        else if (m_TeleportMode == TeleportMode.ALLIANCE_TELEPORT)
        {
            AllianceTeleport(targetLocation);
        }
        else if (m_TeleportMode == TeleportMode.FORTRESS_TELEPORT)
        {
            FortressTeleport(targetLocation);
        }
        else if (m_TeleportMode == TeleportMode.PLACE_FORTRESS)
        {
            PlaceFortressAt(targetLocation);
        }
        else if (m_TeleportMode == TeleportMode.PLACE_WAREHOUSE)
        {
            PlaceWareHouseAt(targetLocation);
        }
        else if (m_TeleportMode == TeleportMode.PLACE_HOSPITAL)
        {
            PlaceHospitalAt(targetLocation);
        }
        else if (m_TeleportMode == TeleportMode.PLACE_VALHALLA)
        {
            PlaceValhallaAt(targetLocation);
        }
        else if (m_TeleportMode == TeleportMode.PLACE_FARM || m_TeleportMode == TeleportMode.PLACE_SAWMILL || m_TeleportMode == TeleportMode.PLACE_MINE
           || m_TeleportMode == TeleportMode.PLACE_HOUSE || m_TeleportMode == TeleportMode.PLACE_PORTAL || m_TeleportMode == TeleportMode.PLACE_HOSPITAL)
        {
            PlaceAllianceBuildingAt(targetLocation);
        }
        else if (m_TeleportMode == TeleportMode.PLACE_DRAGON_ALTAR)
        {
            PlaceAllianceDragonAltar(targetLocation);
        } 
        else if(m_TeleportMode == TeleportMode.PLACE_WORLD_BOSS)
        {
            PlaceWorldBoss(targetLocation);
        } 
        else if (m_TeleportMode == TeleportMode.ADVANCE_PIT_TELEPORT)
        {
            AdvancePitTeleport(targetLocation);
        }
        else if (m_TeleportMode == TeleportMode.ALLIANCE_WAR_TELEPORT)
        {
            AllianceWarTeleportAction();
        }
        else if (m_TeleportMode == TeleportMode.ALLIANCE_WAR_ENTER_TELEPORT)
        {
            AllianceWarEnterTeleport(targetLocation);
        }
        else if (m_TeleportMode == TeleportMode.ALLIANCE_WAR_BACK_TELEPORT)
        {
            AllianceWarBackTeleportAction();
        }
    }

    /// <summary>
    /// CanDestroy is set before the request. Only x and y are sent, together with the current
    /// opposing alliance. On success the game is marked for a Lite restart.
    /// </summary>
    void AllianceWarEnterTeleport(Coordinate targetLocation)
    {
        CanDestroy = true;
        AllianceWarPayload.Instance.Enter(PlayerData.inst.uid, AllianceWarPayload.Instance.CurOppAllianceId,
            targetLocation.X, targetLocation.Y, delegate(bool ret, object data)
            {
                if (ret)
                {
                    GameEngine.Instance.MarkRestartGame(GameEngine.LoadMode.Lite);
                }
            });
    }

    void AllianceWarBackTeleport()
    {
        PVPSystem.Instance.Controller.AllianceWarBackTeleport();
    }

    /// <summary>
    /// The popup text depends on whether all four tiles are valid, but its confirm button calls
    /// AllianceWarTeleport either way, and that method does not use the footprint's tiles.
    /// </summary>
    void AllianceWarTeleportAction()
    {
        Coordinate targetLocation = m_MapData.ConvertWorldCoordinateToKXY(m_T);
        Coordinate targetLocationL = m_MapData.ConvertWorldCoordinateToKXY(m_L);
        Coordinate targetLocationR = m_MapData.ConvertWorldCoordinateToKXY(m_R);
        Coordinate targetLocationB = m_MapData.ConvertWorldCoordinateToKXY(m_B);
        var bUse = CanTeleport(targetLocation) && CanTeleport(targetLocationL) && CanTeleport(targetLocationR) && CanTeleport(targetLocationB);
        MessageBoxWith1Button.Parameter parameter = new MessageBoxWith1Button.Parameter();
        parameter.Title = Utils.XLAT("id_uppercase_teleport");
        parameter.Content = Utils.XLAT(bUse ? "teleport_adv_confirm" : "toast_alliance_warfare_location_unavailable");
        parameter.Okay = Utils.XLAT("id_uppercase_confirm");
        parameter.OkayCallback = () => AllianceWarTeleport();
        UIManager.inst.OpenPopup("MessageBoxWith1Button", parameter);
    }

    void AllianceWarBackTeleportAction()
    {
        AllianceWarTeleport();
    }

    /// <summary>
    /// The destination is a free tile near the player's own city, found by the PVP map, not the
    /// highlighted tile. When one is found, the reply runs OnTeleportCallback and then OnConfirm
    /// with that tile, whatever the result. When none is found, nothing is sent.
    /// </summary>
    void AllianceWarTeleport()
    {
        CanDestroy = true;
        PVPSystem.Instance.Map.ResetTeleport();
        var pos = PlayerData.inst.playerCityData.cityLocation;
        var tileData = PVPMapData.MapData.GetNearEmptyTileForCity(pos, false);
        if (tileData != null)
        {
            TeleportManager.Instance.AllianceWarTeleport(delegate (bool ret, object data)
            {
                OnTeleportCallback(ret, data);
                if (OnConfirm != null)
                {
                    OnConfirm(tileData.Location);
                }
            });
        }
    }

    /// <summary>
    /// This sends only x and y, with no confirmation popup. OnPitTeleportCallback handles the
    /// reply, including the updated teleport count.
    /// </summary>
    void AdvancePitTeleport(Coordinate targetLocation)
    {
        var data = Utils.Hash("x", targetLocation.X, "y", targetLocation.Y);
        MessageHub.inst.GetPortByAction("Abyss:teleport").SendRequest(data, OnPitTeleportCallback, true);
    }

    /// <summary>
    /// One alliance teleport item is used immediately, with no confirmation popup.
    /// </summary>
    void AllianceTeleport(Coordinate targetLocation)
    {
        Hashtable data = new Hashtable();
        data["kingdom_id"] = targetLocation.K;
        data["map_x"] = targetLocation.X;
        data["map_y"] = targetLocation.Y;
        ItemBag.Instance.UseItem(ALLIANCE_TELEPORT, data, OnTeleportCallback, 1);
    }

    /// <summary>
    /// Like AllianceTeleport, this uses one fortress teleport item at once, without a popup.
    /// </summary>
    void FortressTeleport(Coordinate targetLocation)
    {
        Hashtable data = new Hashtable();
        data["kingdom_id"] = targetLocation.K;
        data["map_x"] = targetLocation.X;
        data["map_y"] = targetLocation.Y;
        ItemBag.Instance.UseItem(FORTRESS_TELEPORT, data, OnTeleportCallback, 1);
    }

    /// <summary>
    /// One advanced teleport item is used by its shop ID, only after the popup is confirmed.
    /// </summary>
    void AdvanceTeleport(Coordinate targetLocation)
    {
        MessageBoxWith1Button.Parameter parameter = new MessageBoxWith1Button.Parameter();
        parameter.Title = ScriptLocalization.Get("id_uppercase_teleport", true);
        parameter.Content = ScriptLocalization.Get("teleport_adv_confirm", true);
        parameter.Okay = ScriptLocalization.Get("id_uppercase_confirm", true);
        parameter.OkayCallback = () =>
        {
            Hashtable data = new Hashtable();
            data["kingdom_id"] = targetLocation.K;
            data["map_x"] = targetLocation.X;
            data["map_y"] = targetLocation.Y;
            ItemBag.Instance.UseItemByShopItemID(SHOPITEM_TELEPORT, data, OnTeleportCallback, 1);
        };
        UIManager.inst.OpenPopup("MessageBoxWith1Button", parameter);
    }

    /// <summary>
    /// This request uses the key world_id instead of kingdom_id. The artifact ID is looked up again
    /// when the confirm button is pressed.
    /// </summary>
    void ArtifactTeleport(Coordinate targetLocation)
    {
        MessageBoxWith1Button.Parameter parameter = new MessageBoxWith1Button.Parameter();
        parameter.Title = ScriptLocalization.Get("id_uppercase_teleport", true);
        parameter.Content = ScriptLocalization.Get("teleport_adv_confirm", true);
        parameter.Okay = ScriptLocalization.Get("id_uppercase_confirm", true);
        parameter.OkayCallback = () =>
        {
            Hashtable data = new Hashtable();
            data["world_id"] = targetLocation.K;
            data["map_x"] = targetLocation.X;
            data["map_y"] = targetLocation.Y;
            data["uid"] = PlayerData.inst.uid;
            data["artifact_id"] = PlayerData.inst.playerCityData.GetSpecificArtifact("space_sword");
            RequestManager.inst.SendRequest("Artifact:castSkill", data, (ret, orgData) => OnTeleportCallback(ret, orgData), true);
        };
        UIManager.inst.OpenPopup("MessageBoxWith1Button", parameter);
    }

    /// <summary>
    /// Replies go to OnKingdomTeleportCallback, which restarts the game on success instead of only
    /// setting CanDestroy.
    /// </summary>
    void KingdomTeleportBack(Coordinate targetLocation)
    {
        MessageBoxWith1Button.Parameter parameter = new MessageBoxWith1Button.Parameter();
        parameter.Title = ScriptLocalization.Get("id_uppercase_teleport", true);
        parameter.Content = ScriptLocalization.Get("teleport_adv_confirm", true);
        parameter.Okay = ScriptLocalization.Get("id_uppercase_confirm", true);
        parameter.OkayCallback = () =>
        {
            Hashtable data = new Hashtable();
            data["kingdom_id"] = targetLocation.K;
            data["map_x"] = targetLocation.X;
            data["map_y"] = targetLocation.Y;
            ItemBag.Instance.UseItemByShopItemID(KINGDOM_TELEPORT_BACK, data, OnKingdomTeleportCallback, 1);
        };
        UIManager.inst.OpenPopup("MessageBoxWith1Button", parameter);
    }

    /// <summary>
    /// When the building config is missing, this returns without a popup. The localized building
    /// name is placed into the {0} slot of the confirmation text.
    /// </summary>
    void PlaceFortressAt(Coordinate targetLocation)
    {
        var alllianceBuildName = string.Empty;
        AllianceBuildingStaticInfo AllianceBuildingData = ConfigManager.inst.DB_AllianceBuildings.Get(m_AllianceBuildingID);
        if (AllianceBuildingData == null)
        {
            return;
        }
        alllianceBuildName = ScriptLocalization.Get(AllianceBuildingData.BuildName, true);
        string content = string.Format(ScriptLocalization.Get("alliance_buildings_confirm_placement_description", true), alllianceBuildName);

        MessageBoxWith1Button.Parameter parameter = new MessageBoxWith1Button.Parameter();
        parameter.Title = ScriptLocalization.Get("id_uppercase_confirm", true);
        parameter.Content = content;
        parameter.Okay = ScriptLocalization.Get("id_uppercase_confirm", true);
        parameter.OkayCallback = () =>
        {
            Hashtable data = new Hashtable();
            data["k"] = targetLocation.K;
            data["x"] = targetLocation.X;
            data["y"] = targetLocation.Y;
            data["config_id"] = m_AllianceBuildingID;
            MessageHub.inst.GetPortByAction("Map:placeAllianceFortress").SendRequest(data, OnTeleportCallback, true);
        };
        UIManager.inst.OpenPopup("MessageBoxWith1Button", parameter);
    }

    /// <summary>
    /// This is the general first-time placement. The warehouse, hospital and Valhalla paths also
    /// fall back to it when there is no existing building of that kind.
    /// </summary>
    void PlaceAllianceBuildingAt(Coordinate targetLocation)
    {
        var allianceBuildName = string.Empty;
        AllianceBuildingStaticInfo AllianceBuildingData = ConfigManager.inst.DB_AllianceBuildings.Get(m_AllianceBuildingID);
        if (AllianceBuildingData == null)
        {
            return;
        }
        allianceBuildName = ScriptLocalization.Get(AllianceBuildingData.BuildName, true);
        string content = string.Format(ScriptLocalization.Get("alliance_buildings_confirm_placement_description", true), allianceBuildName);

        MessageBoxWith1Button.Parameter parameter = new MessageBoxWith1Button.Parameter();
        parameter.Title = ScriptLocalization.Get("id_uppercase_confirm", true);
        parameter.Content = content;
        parameter.Okay = ScriptLocalization.Get("id_uppercase_confirm", true);
        parameter.OkayCallback = () =>
        {
            Hashtable data = new Hashtable();
            data["k"] = targetLocation.K;
            data["x"] = targetLocation.X;
            data["y"] = targetLocation.Y;
            data["config_id"] = m_AllianceBuildingID;
            MessageHub.inst.GetPortByAction("map:placeAllianceBuilding").SendRequest(data, OnTeleportCallback, true);
        };
        UIManager.inst.OpenPopup("MessageBoxWith1Button", parameter);
    }

    /// <summary>
    /// With no existing warehouse, a new one is placed. An existing one whose ClearAway is 0 stops
    /// here silently. Otherwise a replace request carries the existing warehouse ID together with
    /// the config ID.
    /// </summary>
    void PlaceWareHouseAt(Coordinate targetLocation)
    {
        AllianceWareHouseData warehouseData = DBManager.inst.DB_AllianceWarehouse.GetMyWarehouseData();
        if (warehouseData == null)
        {
            PlaceAllianceBuildingAt(targetLocation);
            return;
        }

        if (warehouseData.ClearAway == 0)
        {
            return;
        }
        var allianceBuildName = string.Empty;
        AllianceBuildingStaticInfo AllianceBuildingData = ConfigManager.inst.DB_AllianceBuildings.Get(m_AllianceBuildingID);
        if (AllianceBuildingData == null)
        {
            return;
        }
        allianceBuildName = ScriptLocalization.Get(AllianceBuildingData.BuildName, true);
        string content = string.Format(ScriptLocalization.Get("alliance_buildings_confirm_placement_description", true), allianceBuildName);

        MessageBoxWith1Button.Parameter parameter = new MessageBoxWith1Button.Parameter();
        parameter.Title = ScriptLocalization.Get("id_uppercase_confirm", true);
        parameter.Content = content;
        parameter.Okay = ScriptLocalization.Get("id_uppercase_confirm", true);
        parameter.OkayCallback = () =>
        {
            Hashtable data = new Hashtable();
            data["k"] = targetLocation.K;
            data["x"] = targetLocation.X;
            data["y"] = targetLocation.Y;
            data["building_id"] = warehouseData.WarehouseId;
            data["config_id"] = m_AllianceBuildingID;
            MessageHub.inst.GetPortByAction("map:replaceAllianceBuilding").SendRequest(data, OnTeleportCallback, true);
        };
        UIManager.inst.OpenPopup("MessageBoxWith1Button", parameter);
    }

    /// <summary>
    /// This follows the same three cases as PlaceWareHouseAt, using the alliance hospital record
    /// and its BuildingID.
    /// </summary>
    private void PlaceHospitalAt(Coordinate targetLocation)
    {
        AllianceHospitalData hospitalData = DBManager.inst.DB_AllianceHospital.GetMyHospitalData();
        if (hospitalData == null)
        {
            PlaceAllianceBuildingAt(targetLocation);
            return;
        }
        
        if (hospitalData.ClearAway == 0)
        {
            return;
        }
        
        var allianceBuildName = string.Empty;
        var AllianceBuildingData = ConfigManager.inst.DB_AllianceBuildings.Get(m_AllianceBuildingID);
        if (AllianceBuildingData == null)
        {
            return;
        }
        allianceBuildName = ScriptLocalization.Get(AllianceBuildingData.BuildName, true);
        var content = string.Format(ScriptLocalization.Get("alliance_buildings_confirm_placement_description", true), allianceBuildName);

        var parameter = new MessageBoxWith1Button.Parameter();
        parameter.Title = ScriptLocalization.Get("id_uppercase_confirm", true);
        parameter.Content = content;
        parameter.Okay = ScriptLocalization.Get("id_uppercase_confirm", true);
        parameter.OkayCallback = () =>
            {
                var data = new Hashtable();
                data["k"] = targetLocation.K;
                data["x"] = targetLocation.X;
                data["y"] = targetLocation.Y;
                data["building_id"] = hospitalData.BuildingID;
                data["config_id"] = m_AllianceBuildingID;
                MessageHub.inst.GetPortByAction("map:replaceAllianceBuilding").SendRequest(data, OnTeleportCallback, true);
            };
        UIManager.inst.OpenPopup("MessageBoxWith1Button", parameter);
    }
    
    /// <summary>
    /// This follows the same three cases as PlaceWareHouseAt, using the alliance Valhalla record
    /// and its BuildingID.
    /// </summary>
    private void PlaceValhallaAt(Coordinate targetLocation)
    {
        AllianceValhallaData valhallaData = DBManager.inst.DB_AllianceValhalla.GetMyValhallaData();
        if (valhallaData == null)
        {
            PlaceAllianceBuildingAt(targetLocation);
            return;
        }
        
        if (valhallaData.ClearAway == 0)
        {
            return;
        }
        
        string allianceBuildName = string.Empty;
        AllianceBuildingStaticInfo AllianceBuildingData = ConfigManager.inst.DB_AllianceBuildings.Get(m_AllianceBuildingID);
        if (AllianceBuildingData == null)
        {
            return;
        }
        
        allianceBuildName = ScriptLocalization.Get(AllianceBuildingData.BuildName, true);
        string content = string.Format(ScriptLocalization.Get("alliance_buildings_confirm_placement_description", true), allianceBuildName);

        MessageBoxWith1Button.Parameter parameter = new MessageBoxWith1Button.Parameter();
        parameter.Title = ScriptLocalization.Get("id_uppercase_confirm", true);
        parameter.Content = content;
        parameter.Okay = ScriptLocalization.Get("id_uppercase_confirm", true);
        parameter.OkayCallback = () =>
            {
                var data = new Hashtable();
                data["k"] = targetLocation.K;
                data["x"] = targetLocation.X;
                data["y"] = targetLocation.Y;
                data["building_id"] = valhallaData.BuildingID;
                data["config_id"] = m_AllianceBuildingID;
                MessageHub.inst.GetPortByAction("map:replaceAllianceBuilding").SendRequest(data, OnTeleportCallback, true);
            };
        UIManager.inst.OpenPopup("MessageBoxWith1Button", parameter);
    }

    /// <summary>
    /// Like PlaceAllianceBuildingAt, but the request goes to the temple placement action.
    /// </summary>
    void PlaceAllianceDragonAltar(Coordinate targetLocation)
    {
        var allianceBuildName = string.Empty;
        AllianceBuildingStaticInfo AllianceBuildingData = ConfigManager.inst.DB_AllianceBuildings.Get(m_AllianceBuildingID);
        if (AllianceBuildingData == null)
        {
            return;
        }

        allianceBuildName = ScriptLocalization.Get(AllianceBuildingData.BuildName, true);
        string content = string.Format(ScriptLocalization.Get("alliance_buildings_confirm_placement_description", true), allianceBuildName);

        MessageBoxWith1Button.Parameter parameter = new MessageBoxWith1Button.Parameter();
        parameter.Title = ScriptLocalization.Get("id_uppercase_confirm", true);
        parameter.Content = content;
        parameter.Okay = ScriptLocalization.Get("id_uppercase_confirm", true);
        parameter.OkayCallback = () =>
            {
                var data = new Hashtable();
                data["k"] = targetLocation.K;
                data["x"] = targetLocation.X;
                data["y"] = targetLocation.Y;
                data["config_id"] = m_AllianceBuildingID;
                MessageHub.inst.GetPortByAction("map:placeAllianceTemple").SendRequest(data, OnTeleportCallback, true);
            };
        UIManager.inst.OpenPopup("MessageBoxWith1Button", parameter);
    }

    /// <summary>
    /// The item's Param1 selects the boss config, and the boss's local name fills parameter "0" of
    /// the confirmation text. The request is sent with no callback, so CanDestroy is not set and
    /// errors are not handled here.
    /// </summary>
    void PlaceWorldBoss(Coordinate targetLocation)
    {
        ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem(m_AllianceBuildingID);
        if (itemInfo == null)
        {
            return;
        }
        WorldBossStaticInfo bossInfo = ConfigManager.inst.DB_WorldBoss.GetData(itemInfo.Param1);
        if (bossInfo == null)
        {
            return;
        }
        Dictionary<string, string> dict = new Dictionary<string, string> { { "0", bossInfo.LocalName } };
        string content = ScriptLocalization.GetWithPara("alliance_fort_confirm_placement_description", dict, true);

        MessageBoxWith1Button.Parameter parameter = new MessageBoxWith1Button.Parameter();
        parameter.Title = ScriptLocalization.Get("id_uppercase_confirm", true);
        parameter.Content = content;
        parameter.Okay = ScriptLocalization.Get("id_uppercase_confirm", true);
        parameter.OkayCallback = () =>
        {
            Hashtable data = new Hashtable()
            {
                { "k",targetLocation.K},
                { "x",targetLocation.X},
                { "y",targetLocation.Y},
                { "city_id",PlayerData.inst.cityId},
                { "amount", 1},
                { "item_id", m_AllianceBuildingID}
            };
            RequestManager.inst.SendRequest("Map:placeFestivalBoss", data, null, true);
        };
        UIManager.inst.OpenPopup("MessageBoxWith1Button", parameter);
    }

    void BuyAndAdvanceTeleport(Coordinate targetLocation)
    {
        // A foreign player who has joined an alliance war and targets a kingdom other than their
        // current world gets a three-second toast, and nothing is bought.
        if (PlayerData.inst.userData.IsForeigner
           && AllianceWarPayload.Instance.IsPlayerCurrentJoined()
           && PlayerData.inst.userData.current_world_id != targetLocation.K)
        {
            UIManager.inst.toast.Show(Utils.XLAT("exception_1400040"), null, 3f);
            return;
        }

        // The gold popup shows the current shop price, and its confirm button buys and uses the
        // item in one call.
        var price = ItemBag.Instance.GetShopItemPrice(SHOPITEM_TELEPORT);
        GoldConsumePopup.Parameter parameter = new GoldConsumePopup.Parameter();
        parameter.goldNum = price;
        parameter.description = ScriptLocalization.GetWithPara("confirm_gold_spend_advanced_teleport_desc",
            new Dictionary<string, string>()
            {
                {"num", price.ToString()}
            }, true);
        parameter.confirmButtonClickEvent = () =>
        {
            Hashtable data = new Hashtable();
            data["kingdom_id"] = targetLocation.K;
            data["map_x"] = targetLocation.X;
            data["map_y"] = targetLocation.Y;
            ItemBag.Instance.BuyAndUseShopItem(SHOPITEM_TELEPORT, data, OnTeleportCallback);
        };
        UIManager.inst.OpenPopup("GoldConsumePopup", parameter);
    }

    /// <summary>
    /// This works the same way as BuyAndAdvanceTeleport, but for the kingdom return item, with
    /// replies going to OnKingdomTeleportCallback.
    /// </summary>
    void BuyAndKingdomTeleportBack(Coordinate targetLocation)
    {
        if (PlayerData.inst.userData.IsForeigner
            && AllianceWarPayload.Instance.IsPlayerCurrentJoined()
            && PlayerData.inst.userData.current_world_id != targetLocation.K)
        {
            UIManager.inst.toast.Show(Utils.XLAT("exception_1400040"), null, 3f);
            return;
        }

        var price = ItemBag.Instance.GetShopItemPrice(KINGDOM_TELEPORT_BACK);
        GoldConsumePopup.Parameter parameter = new GoldConsumePopup.Parameter();
        parameter.goldNum = price;
        parameter.description = ScriptLocalization.GetWithPara("confirm_gold_spend_advanced_teleport_desc", new Dictionary<string, string> { { "num", price.ToString() } }, true);
        parameter.confirmButtonClickEvent = () =>
            {
                Hashtable data = new Hashtable();
                data["kingdom_id"] = targetLocation.K;
                data["map_x"] = targetLocation.X;
                data["map_y"] = targetLocation.Y;
                ItemBag.Instance.BuyAndUseShopItem(KINGDOM_TELEPORT_BACK, data, OnKingdomTeleportCallback);
            };
        UIManager.inst.OpenPopup("GoldConsumePopup", parameter);
    }

    /// <summary>
    /// A reply that is not a Hashtable is ignored, even on success. On success the game is marked
    /// for a Lite restart. On error code 1400040, the block at the current m_T is refreshed, and
    /// that tile may differ from the requested one if the footprint moved since.
    /// </summary>
    void OnKingdomTeleportCallback(bool ret, object orgData)
    {
        Hashtable data = orgData as Hashtable;
        if (data == null)
        {
            return;
        }

        if (ret)
        {
            GameEngine.Instance.MarkRestartGame(GameEngine.LoadMode.Lite);
            return;
        }

        if (data.ContainsKey("errno"))
        {
            int errno = 0;
            int.TryParse(data["errno"].ToString(), out errno);
            switch (errno)
            {
                case 1400040:
                    {
                        Coordinate kxy = m_MapData.ConvertWorldCoordinateToKXY(m_T);
                        Utils.RefreshBlock(kxy);
                    }
                    break;
                default:
                    break;
            }
        }
    }

    void OnTeleportCallback(bool ret, object orgData)
    {
        // CanDestroy is set before the reply is checked, so any reply, including one that is not a
        // Hashtable, re-enables it. The success flag itself is not acted on.
        CanDestroy = true;
        Hashtable data = orgData as Hashtable;
        if (data == null)
        {
            return;
        }

        if (data.ContainsKey("errno"))
        {
            int errno = 0;
            int.TryParse(data["errno"].ToString(), out errno);
            switch (errno)
            {
                case 1400040:
                    {
                        Coordinate kxy = m_MapData.ConvertWorldCoordinateToKXY(m_T);
                        Utils.RefreshBlock(kxy);
                    }
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Besides the shared error handling, a "teleport" field updates the stored pit teleport count;
    /// a value that does not parse stores 0.
    /// </summary>
    void OnPitTeleportCallback(bool ret, object orgData)
    {
        Hashtable data = orgData as Hashtable;
        if (data == null)
        {
            return;
        }

        if (data.ContainsKey("errno"))
        {
            int errno = 0;
            int.TryParse(data["errno"].ToString(), out errno);
            switch (errno)
            {
                case 1400040:
                    {
                        Coordinate kxy = m_MapData.ConvertWorldCoordinateToKXY(m_T);
                        Utils.RefreshBlock(kxy);
                    }
                    break;
                default:
                    break;
            }
        }

        if (data.ContainsKey("teleport"))
        {
            long count = 0;
            long.TryParse(data["teleport"].ToString(), out count);
            PitExplorePayload.Instance.PitTeleportTimes = count;
        }
    }

    /// <summary>
    /// The boss model is parented to this transform rather than CityRoot, so it follows the snapped
    /// footprint instead of the raw drag. Its model is built through the first PVEMonsterTile
    /// found, including inactive children, with the spawned root passed as the callback data.
    /// </summary>
    private void GenerateWorldBoss()
    {
        ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem(m_AllianceBuildingID);
        if (itemInfo == null)
        {
            return;
        }
        WorldBossStaticInfo bossInfo = ConfigManager.inst.DB_WorldBoss.GetData(itemInfo.Param1);
        if (bossInfo == null)
        {
            return;
        }
        GameObject obj = PrefabManagerEx.Instance.Spawn("WORLD_BOSS", m_Parent);
        if (obj)
        {
            obj.transform.parent = transform;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localRotation = Quaternion.identity;
            obj.transform.localScale = Vector3.one;
            PVEMonsterTile PVETile = obj.GetComponentsInChildren<PVEMonsterTile>(true)[0];
            PVETile.CreateModel(bossInfo.Type, OnMonsterLoad, obj);
        }
    }

    /// <summary>
    /// SpriteRenderer is a Renderer, so sprites are raised in both loops. For example, a sprite at
    /// order 5 ends at 406, while a mesh at order 5 ends at 206. NGUITools.SetLayer then sets the
    /// TeleportUI layer on the object and its children.
    /// </summary>
    private void OnMonsterLoad(GameObject o, object data)
    {
        GameObject obj = data as GameObject;

        List<Renderer> list = new List<Renderer>();
        obj.GetComponentsInChildren(true, list);
        int len = list.Count;
        for (int i = 0; i < len; i++)
        {
            list[i].sortingOrder = list[i].sortingOrder + 201;
            list[i].sortingLayerName = "HUD";
        }

        List<SpriteRenderer> Slist = new List<SpriteRenderer>();
        obj.GetComponentsInChildren(true, Slist);
        int Slen = Slist.Count;
        for (int i = 0; i < Slen; i++)
        {
            Slist[i].sortingOrder = Slist[i].sortingOrder + 200;
            Slist[i].sortingLayerName = "HUD";
        }

        int layer = LayerMask.NameToLayer("TeleportUI");
        NGUITools.SetLayer(obj, layer);
    }

    private void GenerateBuilding(object data)
    {
        // The world boss uses a separate spawn path and parent, so it returns before the shared
        // setup at the end of this method.
        if (m_TeleportMode == TeleportMode.PLACE_WORLD_BOSS)
        {
            GenerateWorldBoss();
            return;
        }
        GameObject obj = null;
        switch (m_TeleportMode)
        {
            case TeleportMode.ADVANCE_TELEPORT:
            case TeleportMode.ALLIANCE_TELEPORT:
            case TeleportMode.BEGINNER_TELEPORT:
            case TeleportMode.WORLD_TELEPORT:
            case TeleportMode.KINGDOM_TELEPORT_BACK:
            case TeleportMode.FORTRESS_TELEPORT:
            case TeleportMode.ADVANCE_PIT_TELEPORT:
            case TeleportMode.ALLIANCE_WAR_ENTER_TELEPORT:
            case TeleportMode.ALLIANCE_WAR_TELEPORT:
            case TeleportMode.ALLIANCE_WAR_BACK_TELEPORT:
                {
                    CityData cityData = data as CityData;
                    if (cityData != null)
                    {
                        // The stronghold level minus one is clamped to a valid prefab index. For
                        // example, level 1 or 0 gives index 0, and with 10 prefab names, level 35
                        // gives index 9. When data is not a CityData, no preview is created.
                        long lvl = Math.Min(Math.Max(0, cityData.buildings.level_stronghold - 1), MapUtils.CityPrefabNames.Length - 1);
                        obj = PrefabManagerEx.Instance.Spawn(MapUtils.CityPrefabNames[lvl], m_Parent);
                    }
                }
                break;
            case TeleportMode.PLACE_FORTRESS:
                {
                    // Each alliance building prefab has its controller reset so it shows as a
                    // plain preview.
                    obj = PrefabManagerEx.Instance.Spawn(MapUtils.GetAllianceBuildingPrefab((int)AllianceBuilding_type.Fortress), m_Parent);
                    AllianceFortressController fortress = obj.GetComponent<AllianceFortressController>();
                    fortress.Reset();
                }
                break;
            case TeleportMode.PLACE_WAREHOUSE:
                {
                    obj = PrefabManagerEx.Instance.Spawn(MapUtils.GetAllianceBuildingPrefab((int)AllianceBuilding_type.Warehouse), m_Parent);
                    AllianceStoreHouseController wareHouse = obj.GetComponent<AllianceStoreHouseController>();
                    wareHouse.Reset();
                }
                break;
            case TeleportMode.PLACE_FARM:
                {
                    obj = PrefabManagerEx.Instance.Spawn(MapUtils.GetAllianceBuildingPrefab((int)AllianceBuilding_type.Farm), m_Parent);
                    AllianceSuperMineController super = obj.GetComponent<AllianceSuperMineController>();
                    super.Reset();
                }
                break;
            case TeleportMode.PLACE_SAWMILL:
                {
                    obj = PrefabManagerEx.Instance.Spawn(MapUtils.GetAllianceBuildingPrefab((int)AllianceBuilding_type.Sawmill), m_Parent);
                    AllianceSuperMineController super = obj.GetComponent<AllianceSuperMineController>();
                    super.Reset();
                }
                break;
            case TeleportMode.PLACE_MINE:
                {
                    obj = PrefabManagerEx.Instance.Spawn(MapUtils.GetAllianceBuildingPrefab((int)AllianceBuilding_type.Mine), m_Parent);
                    AllianceSuperMineController super = obj.GetComponent<AllianceSuperMineController>();
                    super.Reset();
                }
                break;
            case TeleportMode.PLACE_HOUSE:
                {
                    obj = PrefabManagerEx.Instance.Spawn(MapUtils.GetAllianceBuildingPrefab((int)AllianceBuilding_type.Hourse), m_Parent);
                    AllianceSuperMineController super = obj.GetComponent<AllianceSuperMineController>();
                    super.Reset();
                }
                break;
            case TeleportMode.PLACE_PORTAL:
                {
                    obj = PrefabManagerEx.Instance.Spawn(MapUtils.GetAllianceBuildingPrefab((int)AllianceBuilding_type.Portal), m_Parent);
                    AlliancePortalController portal = obj.GetComponent<AlliancePortalController>();
                    portal.Reset();
                }
                break;
            case TeleportMode.PLACE_HOSPITAL:
            {
                obj = PrefabManagerEx.Instance.Spawn(MapUtils.GetAllianceBuildingPrefab((int)AllianceBuilding_type.Hospital), m_Parent);
                AllianceHospitalController hospital = obj.GetComponent<AllianceHospitalController>();
                hospital.Reset();
            }
                break;
            case TeleportMode.PLACE_VALHALLA:
                {
                    string path = MapUtils.GetAllianceBuildingPrefab((int)AllianceBuilding_type.Valhalla);
                    obj = PrefabManagerEx.Instance.Spawn(path, m_Parent);
                    AllianceValhallaController o = obj.GetComponent<AllianceValhallaController>();
                    o.Reset();
                }
              break;
            case TeleportMode.PLACE_DRAGON_ALTAR:
                {
                    obj = PrefabManagerEx.Instance.Spawn(MapUtils.GetAllianceBuildingPrefab((int)AllianceBuilding_type.Temple), m_Parent);
                    AllianceDragonAltarController dragon = obj.GetComponent<AllianceDragonAltarController>();
                    dragon.Reset();
                }
                break;
        }

        // The preview goes under CityRoot so that it moves with the drag. Sprite sorting orders
        // are raised by 200 on the HUD layer, and the TeleportUI layer is set so the model draws
        // with the teleport interface.
        if (obj)
        {
            obj.transform.parent = CityRoot.transform;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localRotation = Quaternion.identity;
            obj.transform.localScale = Vector3.one;

            List<SpriteRenderer> list = new List<SpriteRenderer>();
            obj.GetComponentsInChildren(true, list);
            int len = list.Count;
            for (int i = 0; i < len; i++)
            {
                list[i].sortingOrder = list[i].sortingOrder + 200;
                list[i].sortingLayerName = "HUD";
            }

            int layer = LayerMask.NameToLayer("TeleportUI");
            NGUITools.SetLayer(obj, layer);
        }
    }
}
