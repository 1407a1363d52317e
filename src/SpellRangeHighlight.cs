/*
 * Shows a draggable diamond of grid cells over the tile map that marks where an alliance temple
 * spell will land, and casts the spell there. Setup stores the skill, places the highlight and
 * builds one cell per tile, while Update and every move run UpdateGrids, which recomputes the
 * covered tiles only when the world coordinate changes or a kingdom-block event has set the dirty
 * flag. Dragging moves the transform by world-space cursor deltas, clamps it to the kingdom
 * bounds, scrolls the camera to keep the Response box in view, and snaps to a tile on release.
 * OnConfirmPressed recomputes the tiles, checks the kingdom and that at least one tile is
 * castable, sends the request and fires OnConfirm.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;
using UI;

/// <summary>
/// Spell出手のRange情報。聖壇と使う
/// </summary>
public class SpellRangeHighlight : MonoBehaviour
{
    /// <summary>
    /// Receives the centre as a kingdom coordinate (K, X, Y), not a world coordinate.
    /// </summary>
    public delegate void OnConfirmCallback(Coordinate target);
    public delegate void OnCancelCallback();

    private const float POSITION_TOLERANCE = 0.001f;
    private const float MOVEMENT_TOLERANCE = 0.001f;
    /// <summary>
    /// Side length of the Response collider per tile of TargetArea, so TargetArea 3 gives a 642 by
    /// 642 box.
    /// </summary>
    private const float RESPONSE_CELL_SIZE = 214;
    private const float HALF_TILE_WIDTH = 150;
    private const float HALF_TILE_HEIGHT = 75;

    public GameObject GridPrefab;
    public Transform GridRoot;
    public BoxCollider2D Response;
    public UIButton CastSpell;
    public OnConfirmCallback OnConfirm;
    public OnCancelCallback OnCancel;

    /// <summary>
    /// Drag speed multiplier used while the Response box touches the viewport edge, so the drag
    /// slows while the camera scrolls.
    /// </summary>
    public float WALK_CROSS_FACTOR = 0.5f;
    /// <summary>
    /// Margins cut from each side of the camera viewport before the range box is kept inside it.
    /// </summary>
    public float VIEWPORT_TOP = 1f;
    public float VIEWPORT_BOTTOM = 1f;
    public float VIEWPORT_LEFT = 1f;
    public float VIEWPORT_RIGHT = 1f;

    private WorldCoordinate m_WorldLocation;
    private bool m_Dragging = false;
    private Vector3 m_LastCursorPosition;
    private Vector2 m_LastScreenPosition;
    private TileCamera m_TileCamera;
    private TempleSkillInfo m_TempleSkillInfo;

    /// <summary>
    /// Starts true so the first UpdateGrids computes tiles even though m_PreWorldPosition still
    /// holds its default value.
    /// </summary>
    protected bool m_selectTilesDirty = true;
    /// <summary>
    /// Overwritten by every Utils.CanSpellToTargetTile call, so it holds only the last tile's
    /// message.
    /// </summary>
    protected string m_errorString = string.Empty;
    /// <summary>
    /// These TileData objects carry the highlight state themselves, so they must be reset through
    /// ClearSelectedTiles before being dropped.
    /// </summary>
    protected List<TileData> m_allSelectedTiles = new List<TileData>();
    protected WorldCoordinate m_PreWorldPosition;

    protected void OnEnable()
    {
        MapData.OnEnterKingdomBlock += onEnterKindomBlock;
    }

    protected void OnDisable()
    {
        MapData.OnEnterKingdomBlock -= onEnterKindomBlock;
    }

    protected void onEnterKindomBlock()
    {
        // Only flags the change; the next Update recomputes the tiles through UpdateGrids.
        m_selectTilesDirty = true;
    }

    /// <summary>
    /// True once any non-null selected tile is marked castable; an empty selection gives false.
    /// </summary>
    protected bool HaveValidTiles
    {
        get
        {
            foreach (TileData tile in m_allSelectedTiles)
            {
                if (tile == null)
                    continue;
                if (tile.CurrentSpellAbleState == TileData.SpellAbleState.SpellAbleTrue)
                    return true;
            }
            return false;
        }
    }

    public void ClearSelectedTiles()
    {
        foreach (var tile in m_allSelectedTiles)
        {
            // Resets the state stored on the shared tile objects first, otherwise tiles left
            // behind by a move would stay highlighted.
            tile.CurrentSpellAbleState = TileData.SpellAbleState.SpellAbleNone;
        }
        m_allSelectedTiles.Clear();
    }

    /// <summary>
    /// Walks a TargetArea by TargetArea diamond of tiles around the centre and marks each tile
    /// castable or not. Example with TargetArea 3 and centre (10,20): the half size is 2, so rows
    /// start at Y 18, 19 and 20 for X 10, 9 and 8, giving (10,18),(11,19),(12,20), then
    /// (9,19),(10,20),(11,21), then (8,20),(9,21),(10,22).
    /// </summary>
    protected void UpdateSelectedTiles()
    {
        ClearSelectedTiles();

        Coordinate center = MapData.ConvertWorldCoordinateToKXY(m_WorldLocation);
        int bigRoundAreaSize = m_TempleSkillInfo.TargetArea;
        int halfBigRoundSize = m_TempleSkillInfo.TargetArea / 2 + 1;

        var startAreaX = center.X;
        var startAreaY = center.Y - halfBigRoundSize;

        for (var onceAreaX = startAreaX; onceAreaX > startAreaX - bigRoundAreaSize; onceAreaX--)
        {
            for (var areaOffsetY = 0; areaOffsetY < bigRoundAreaSize; areaOffsetY++)
            {
                // Tiles off the map come back null and are skipped; duplicates are skipped by the
                // Contains check.
                TileData tile = MapData.GetReferenceAt(center.K, onceAreaX + areaOffsetY, startAreaY + areaOffsetY);
                if (tile == null)
                    continue;
                if (m_allSelectedTiles.Contains(tile))
                    continue;

                var canCast = Utils.CanSpellToTargetTile(m_TempleSkillInfo, tile, ref m_errorString);
                tile.CurrentSpellAbleState = canCast
                                                        ? TileData.SpellAbleState.SpellAbleTrue
                                                        : TileData.SpellAbleState.SpellAbleFalse;
                m_allSelectedTiles.Add(tile);
            }
            startAreaY++;
        }
    }

    public void InitCamera(TileCamera tileCamera)
    {
        m_TileCamera = tileCamera;
    }

    /// <summary>
    /// Call InitCamera first, because SetLocation goes on to AdjustCamera, which uses the camera.
    /// </summary>
    public void Setup(WorldCoordinate target, TempleSkillInfo skillInfo)
    {
        m_TempleSkillInfo = skillInfo;
        SetLocation(target);
        GenerateGrids();
    }

    /// <summary>
    /// Lays out the cell prefabs in the same diamond order as UpdateSelectedTiles. Each row starts
    /// 150 right and 75 up from the last, and each cell steps 150 left and 75 up. With TargetArea 3
    /// the first row starts at (0,-150), and cell (2,2) lands at (0,150), the top corner.
    /// </summary>
    void GenerateGrids()
    {
        var bigRoundAreaSize = m_TempleSkillInfo.TargetArea;
        var halfBigRoundSize = m_TempleSkillInfo.TargetArea / 2;
        var spellResponelCellSize = bigRoundAreaSize * RESPONSE_CELL_SIZE;
        Response.size = new Vector2(spellResponelCellSize, spellResponelCellSize);

        var rowStartos = new Vector2();
        rowStartos.y -= halfBigRoundSize * 2 * HALF_TILE_HEIGHT;

        for (var onceAreaX = 0; onceAreaX < bigRoundAreaSize; onceAreaX++)
        {
            for (var areaOffsetY = 0; areaOffsetY < bigRoundAreaSize; areaOffsetY++)
            {
                // The corner and edge tags let each SpellGrid draw the matching border piece;
                // cells not on any edge stay Inner.
                SpellGrid.Position gridPos = SpellGrid.Position.Inner;

                //第一个单元格
                if (onceAreaX == 0 && areaOffsetY == 0)
                    gridPos = SpellGrid.Position.BottomCorner;
                //最后一个单元格
                else if (onceAreaX == bigRoundAreaSize - 1 && areaOffsetY == bigRoundAreaSize - 1)
                    gridPos = SpellGrid.Position.TopCorner;
                else if (onceAreaX == 0 && areaOffsetY == bigRoundAreaSize - 1)
                    gridPos = SpellGrid.Position.LeftCorner;
                else if (onceAreaX == bigRoundAreaSize - 1 && areaOffsetY == 0)
                    gridPos = SpellGrid.Position.RightCorner;
                else if (onceAreaX == 0)
                    gridPos = SpellGrid.Position.BottomLeft;
                else if (areaOffsetY == 0)
                    gridPos = SpellGrid.Position.BottomRight;
                else if (onceAreaX == bigRoundAreaSize - 1)
                    gridPos = SpellGrid.Position.TopRight;
                else if (areaOffsetY == bigRoundAreaSize - 1)
                    gridPos = SpellGrid.Position.TopLeft;

                Vector2 temp = rowStartos;
                temp.x -= areaOffsetY * HALF_TILE_WIDTH;
                temp.y += areaOffsetY * HALF_TILE_HEIGHT;

                GameObject cell = GameObject.Instantiate(GridPrefab);
                cell.SetActive(true);
                cell.transform.parent = GridRoot;
                cell.transform.localPosition = new Vector3(temp.x, temp.y, 1);
                cell.transform.localScale = Vector3.one;
                cell.GetComponent<SpellGrid>().setPosition(gridPos);
            }

            rowStartos.x += HALF_TILE_WIDTH;
            rowStartos.y += HALF_TILE_HEIGHT;
        }
    }

    /// <summary>
    /// Resets rotation and scale, then derives m_WorldLocation from the new local position before
    /// the camera is moved.
    /// </summary>
    public void SetLocation(WorldCoordinate target)
    {
        transform.localPosition = MapData.ConvertWorldCoordinateToPixelPosition(target);
        transform.localRotation = Quaternion.identity;
        transform.localScale = Vector3.one;
        UpdateGrids();

        AdjustCamera();
    }

    public void OnConfirmPressed()
    {
        UpdateSelectedTiles();

        var center = MapData.ConvertWorldCoordinateToKXY(m_WorldLocation);
        long k = center.K;
        Coordinate cityCoor = PlayerData.inst.playerCityData.cityLocation;
        // Refuses a cast outside the kingdom of the player's city.
        if (k != cityCoor.K)
        {
            UIManager.inst.toast.Show(ScriptLocalization.Get("toast_spell_other_kingdom_forbidden", true));
            return;
        }

        if (!HaveValidTiles)
        {
            UIManager.inst.toast.Show(ScriptLocalization.Get("toast_spell_area_no_valid_target", true));
            return;
        }

        // The request carries the centre plus the list of castable tiles only; tiles marked not
        // castable are left out.
        var data = new Hashtable();
        data["x"] = center.X;
        data["y"] = center.Y;

        var postData = new Hashtable();
        postData["config_id"] = m_TempleSkillInfo.internalId;
        postData["target"] = data;

        ArrayList targets = new ArrayList();
        foreach (var tile in m_allSelectedTiles)
        {
            if (tile.CurrentSpellAbleState == TileData.SpellAbleState.SpellAbleTrue)
                targets.Add(new Hashtable {{"x", tile.Location.X}, {"y", tile.Location.Y}});
        }
        postData["all_target"] = targets;

        MessageHub.inst.GetPortByAction("AllianceTemple:castSpell").SendRequest(postData, (result, param) =>
        {
            if (result)
            {
                // The cast sound plays only for skills that need no donation, and only after the
                // server reports success.
                if (m_TempleSkillInfo.NeedDonation == 0)
                {
                    AudioManager.Instance.PlaySound("sfx_alliance_altar_cast_spell", false);
                }
            }
        }, true);

        Coordinate location = MapData.ConvertWorldCoordinateToKXY(m_WorldLocation);

        // Called right away, without waiting for the server response.
        if (OnConfirm != null)
        {
            OnConfirm(location);
        }
    }

    public void OnCancelButtonPressed()
    {
        if (OnCancel != null)
        {
            OnCancel();
        }
    }

    public bool IsCollide(WorldCoordinate location)
    {
        Vector3 position = MapData.ConvertWorldCoordinateToWorldPosition(location);
        // Hit test against the Response box in world space, not against the individual cells.
        return TeleportHighlight.Box2DOverlapPoint(Response, position);
    }

    public void StartDragging(DragGesture gesture)
    {
        m_LastScreenPosition = gesture.Position;
        m_LastCursorPosition = m_TileCamera.GetWorldHitPoint(gesture.Position);

        WorldCoordinate cursorLocation = MapData.ConvertWorldPositionToWorldCoordinate(m_LastCursorPosition);
        // A drag moves the highlight only if it starts inside the Response box; otherwise the
        // whole gesture is ignored.
        m_Dragging = IsCollide(cursorLocation);
    }

    public void UpdateDragging(DragGesture gesture)
    {
        if (m_Dragging)
        {
            Vector3 currCursorPosition = m_TileCamera.GetWorldHitPoint(gesture.Position);

            // Tiny screen moves below the tolerance are skipped, so the cursor base point is not
            // updated for jitter.
            if (Vector3.Distance(m_LastScreenPosition, gesture.Position) > MOVEMENT_TOLERANCE)
            {
                m_LastScreenPosition = gesture.Position;

                Vector3 delta = currCursorPosition - m_LastCursorPosition;
                m_LastCursorPosition = currCursorPosition;

                float factor = IsWalkCross ? WALK_CROSS_FACTOR : 1.0f;
                // Moves by the world-space cursor delta, halved by default while the box touches
                // the viewport edge.
                transform.position += factor * delta;

                ClampPosition();
                UpdateGrids();

                AdjustCamera();
            }
        }
    }

    public void StopDragging()
    {
        if (m_Dragging)
        {
            // Snaps the free-moving transform to the tile under its position, which also refreshes
            // the tiles and camera.
            var location = MapData.ConvertWorldPositionToWorldCoordinate(transform.position);
            SetLocation(location);
        }

        m_Dragging = false;
    }

    /// <summary>
    /// Finds how far the Response box sticks out of the inset viewport and translates the camera by
    /// that amount. If the box is wider than the viewport, the right and top checks run last and
    /// win. Example: box min.x -5 and viewport left -3 give delta.x -2.
    /// </summary>
    void AdjustCamera()
    {
        Rect viewport = GetViewport();
        Rect response = CalculateRange();

        Vector3 delta = Vector3.zero;
        float viewportLeft = viewport.min.x;
        float viewportRight = viewport.max.x;
        float viewportBottom = viewport.min.y;
        float viewportTop = viewport.max.y;

        if (response.min.x < viewportLeft)
            delta.x = response.min.x - viewportLeft;

        if (response.max.x > viewportRight)
            delta.x = response.max.x - viewportRight;

        if (response.min.y < viewportBottom)
            delta.y = response.min.y - viewportBottom;

        if (response.max.y > viewportTop)
            delta.y = response.max.y - viewportTop;

        m_TileCamera.Translate(delta);
    }

    bool IsWalkCross
    {
        get
        {
            Rect viewport = GetViewport();
            Rect response = CalculateRange();

            float viewportLeft = viewport.min.x;
            float viewportRight = viewport.max.x;
            float viewportBottom = viewport.min.y;
            float viewportTop = viewport.max.y;

            // Counts as crossing when any side is within 0.001 of its viewport edge or beyond it.
            return response.min.x < viewportLeft + POSITION_TOLERANCE
                || response.max.x > viewportRight - POSITION_TOLERANCE
                || response.min.y < viewportBottom + POSITION_TOLERANCE
                || response.max.y > viewportTop - POSITION_TOLERANCE;
        }
    }

    /// <summary>
    /// Without a camera this returns an empty Rect at the origin.
    /// </summary>
    Rect GetViewport()
    {
        Rect viewport = new Rect();

        if (m_TileCamera != null)
        {
            Rect cameraViewport = m_TileCamera.GetViewport();

            float left = cameraViewport.min.x + VIEWPORT_LEFT;
            float right = cameraViewport.max.x - VIEWPORT_RIGHT;
            float bottom = cameraViewport.min.y + VIEWPORT_BOTTOM;
            float top = cameraViewport.max.y - VIEWPORT_TOP;

            viewport.min = new Vector2(left, bottom);
            viewport.max = new Vector2(right, top);
        }

        return viewport;
    }

    void Update()
    {
        UpdateGrids();
    }

    void UpdateGrids()
    {
        m_WorldLocation = MapData.ConvertPixelPositionToWorldCoordinate(transform.localPosition);
        // Recomputing the tiles runs Utils checks for every tile in the area, so it is done only
        // on a dirty flag or a change of tile.
        if (m_selectTilesDirty || !m_PreWorldPosition.Equals(m_WorldLocation))
        {
            m_selectTilesDirty = false;
            m_PreWorldPosition = m_WorldLocation;
            UpdateSelectedTiles();
        }
    }

    Rect CalculateRange()
    {
        // The collider's world-space bounds reduced to x and y.
        Rect response = new Rect
        {
            min = Response.bounds.min,
            max = Response.bounds.max
        };

        return response;
    }

    Rect GetConstraint()
    {
        //传送的边界范围
        //初始化世界坐标
        Coordinate upperLeftWC = PlayerData.inst.CityData.Location;
        upperLeftWC.X = 1L;
        upperLeftWC.Y = 1L;
        var upperLeftLogicPos = MapData.ConvertTileKXYToWorldPosition(upperLeftWC);
        Coordinate lowerRightWC = upperLeftWC;
        lowerRightWC.X = 1279L;
        lowerRightWC.Y = 2559L;
        var lowerRightLogicPos = MapData.ConvertTileKXYToWorldPosition(lowerRightWC);
        return new Rect()
        {
            xMin = upperLeftLogicPos.x ,
            xMax = lowerRightLogicPos.x,
            yMin = lowerRightLogicPos.y,
            yMax = upperLeftLogicPos.y
        };
    }

    void ClampPosition()
    {
        Rect constaint = GetConstraint();
        var position = transform.position;

        // Clamps only x and y in world space; z is left as it is.
        position.x = Mathf.Clamp(position.x, constaint.min.x, constaint.max.x);
        position.y = Mathf.Clamp(position.y, constaint.min.y, constaint.max.y);

        transform.position = position;
    }
}
