/*
 * Loads a tile map from a JSON asset with tilesets and layers, and shows it with pooled UISprites
 * around the camera. Start maps each global tile id to its property table. Layer 0 fills mapdata
 * and places the camera, and later layers are packed into higher bytes of the same ints and
 * reported through the data callback. updatemap runs each frame: it recycles sprites far from the
 * camera tile and creates sprites for nearby cells. Each sprite's name carries "y,x", which
 * OnTileClick parses for the click callback.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using DB;

public class NGUITileMap : MonoBehaviour
{
    public delegate void OnMapTileClick(int ty, int tx);
    public delegate void OnReadLayerData(int layerindex, int ty, int tx, Hashtable tileInfo);

    /// <summary>
    /// Both callbacks must be set through SetTileDataCallBack before Start runs, or the per-layer
    /// reports and the final -1 signal are skipped.
    /// </summary>
    OnReadLayerData tileDataFunc;
    OnMapTileClick tileClickFunc;
    /// <summary>
    /// Layer 0 is stored as the raw id. Layer i is OR'd in at bit 8*i, so each int packs several
    /// layers.
    /// </summary>
    int[,] mapdata;
    /// <summary>
    /// Maps each global id, which is the tileset's firstgid plus the local id, to that tile's
    /// property table.
    /// </summary>
    Dictionary<int, Hashtable> tiles = new Dictionary<int, Hashtable>();
    public int tilenumW;
    public int tilenumH;
    public GameObject touchBlocker;

    public UISprite tileTemplate;

    public string mapName = "CampaignMap.json";
    Camera tileCamera;

    public Vector3 screenPos = new Vector3(0f,0f,0f);
    public Vector2 screenPosTile = new Vector2(0f,0f);
    public Vector2 tileSize;

    public void SetTileDataCallBack(OnReadLayerData readFunc, OnMapTileClick clickFunc)
    {
        tileDataFunc = readFunc;
        tileClickFunc = clickFunc;
    }

    // Use this for initialization
    void Start()
    {
        // Requires a scene object named "TileCamera". That camera's position drives which tiles
        // get shown.
        tileCamera = GameObject.Find("TileCamera").GetComponent<Camera>();

        tileTemplate.GetComponent<UIDragCamera>().draggableCamera = tileCamera.GetComponent<UIDraggableCamera>();

        var json = (AssetManager.Instance.HandyLoad(mapName, null) as TextAsset).text;
        var root = Utils.Json2Object(json, true) as Hashtable;

        //读取图块定义信息
        var tilesets = root["tilesets"] as ArrayList;
        for (int i = 0; i < tilesets.Count; ++i)
        {
            var tset = tilesets[i] as Hashtable;

            int firstgid = 0;
            if (tset != null && tset.ContainsKey("firstgid") && tset["firstgid"] != null)
            {
                DatabaseTools.UpdateData(tset["firstgid"].ToString(), ref firstgid);
            }

            var tileproperties = tset["tileproperties"] as Hashtable;
            if (tileproperties == null)
            {
                continue;
            }
            foreach (DictionaryEntry entry in tileproperties)
            {
                int tid = 0;
                DatabaseTools.UpdateData(entry.Key.ToString(), ref tid);
                // Example: firstgid 1 and local key "4" give gid 5. Dictionary.Add throws if two
                // tilesets produce the same gid.
                int gid = tid + firstgid;

                tiles.Add(gid, entry.Value as Hashtable);
            }
        }

        var layers = root["layers"] as ArrayList;
        for (int i = 0; i < layers.Count; ++i)
        {
            var layer = layers[i] as Hashtable;
            int lwidth = 0;
            int lheight = 0;
            if (layer != null && layer.ContainsKey("width") && layer["width"] != null)
            {
                DatabaseTools.UpdateData(layer["width"].ToString(), ref lwidth);
                DatabaseTools.UpdateData(layer["height"].ToString(), ref lheight);
            }
            var data = layer["data"] as ArrayList;


            // Layer 0 sets the map dimensions. Later layers are written with their own width and
            // height into the array sized here.
            if (i == 0)
            {
                //初始化大地图分块信息
                mapdata = new int[lheight, lwidth];
                tilenumH = lheight;
                tilenumW = lwidth;

                int tileindex = 0;
                for (int ly = 0; ly < lheight; ++ly)
                {
                    for (int lx = 0; lx < lwidth; ++lx)
                    {
                        int gid = 0;
                        DatabaseTools.UpdateData(data[tileindex++].ToString(), ref gid);
                        mapdata[ly, lx] = gid;

                        // The camera starts on the cell whose layer-0 value is 23. If several
                        // cells match, the last one in row-major order wins.
                        if (mapdata[ly, lx] == 23)
                        {
                            screenPos = GetTilePos(ly,lx);
                            tileCamera.transform.localPosition = screenPos;
                        }
                    }
                }
            }
            else
            {
                //逐层叠加cell代码
                int tileindex = 0;
                for (int ly = 0; ly < lheight; ++ly)
                {
                    for (int lx = 0; lx < lwidth; ++lx)
                    {
                        int gid = 0;
                        DatabaseTools.UpdateData(data[tileindex++].ToString(), ref gid);
                        if (gid > 0)
                        {
                            //叠加图层数据存储到tile里面
                            mapdata[ly, lx] |= gid << ((8 * i) & 31);

                            if (tileDataFunc != null)
                            {
                                //读取某层Tiled图块对应的信息
                                Hashtable tinfo = null;
                                // Only gids that have tileset properties are reported to the
                                // callback.
                                if (tiles.TryGetValue(gid, out tinfo))
                                {
                                    tileDataFunc(i, ly, lx, tinfo);
                                }
                            }
                        }
                    }
                }
            }
        }


        if (tileTemplate != null)
        {
            // The template itself becomes the first pooled sprite that NewSprite hands out.
            freeTileMap.Add(tileTemplate);
        }

        //增量更新地图中的Tile快
        updatemap(true);

        if (tileDataFunc != null)
        {
            // A layer index of -1 with null info tells the callback that loading has finished.
            tileDataFunc(-1, 0, 0, null);
        }
    }

    #region 外部访问接口
    /// <summary>
    /// Clears the layer's byte, then ORs in tid. Example: 0x0305 with layer 1 and tid 7 gives
    /// 0x0705.
    /// </summary>
    public void SetTileID(int tid,int y, int x, int layer = 0)
    {
        int gid = mapdata[y, x];
        mapdata[y, x] = (gid & ~(0xFF << (layer * 8))) | (tid << (layer * 8));
    }
    /// <summary>
    /// Example: 0x0305 gives 5 for layer 0 and 3 for layer 1. Only the low 8 bits of layer 0 are
    /// returned.
    /// </summary>
    public int GetTileID(int y,int x ,int layer = 0)
    {

        return (mapdata[y, x] & (0xFF << (layer * 8))) >> (layer * 8);
    }
    /// <summary>
    /// Returns null when the cell's id for that layer has no property table.
    /// </summary>
    public Hashtable GetTileInfo(int y, int x, int layer = 0)
    {
        int gid = GetTileID(y, x, layer);
        Hashtable tinfo = null;
        if (tiles.TryGetValue(gid, out tinfo))
        {
            return tinfo;
        }
        return null;
    }

    /// <summary>
    /// freeTileMap holds hidden, reusable sprites. tileMap holds the visible ones keyed by
    /// y*tilenumW + x.
    /// </summary>
    List<UISprite> freeTileMap = new List<UISprite>();
    Dictionary<int, UISprite> tileMap = new Dictionary<int, UISprite>();

    /// <summary>
    /// Reuses the oldest pooled sprite or clones the template. A clone gets a click handler bound
    /// to its own GameObject and is placed beside the template.
    /// </summary>
    UISprite NewSprite()
    {
        UISprite s = null;
        if (freeTileMap.Count > 0)
        {
            s = freeTileMap[0];
            freeTileMap.RemoveAt(0);
        }
        else
        {
            GameObject o = (GameObject)GameObject.Instantiate(tileTemplate.gameObject);
            s = o.GetComponent<UISprite>();
            s.GetComponent<UIButton>().onClick.Add(new EventDelegate(() => { OnTileClick(o); }));
            s.transform.parent = tileTemplate.transform.parent;
            s.transform.localScale = new Vector3(1, 1, 1);
        }

        s.gameObject.SetActive(true);
        return s;
    }
    #region tile的定位和移动
    public void ToTile(int y, int x)
    {
        screenPos = GetTilePos(y,x);
        tileCamera.transform.localPosition = screenPos;
        updatemap();
    }

    /// <summary>
    /// Pass upmap false to move the camera without rebuilding the visible tiles yet.
    /// </summary>
    public void ToScreen(float x, float y, bool upmap = true)
    {
        screenPos.x = x;
        screenPos.y = y;
        tileCamera.transform.localPosition = screenPos;
        if (upmap)
        {
            updatemap();
        }
    }

    /// <summary>
    /// Rows are staggered, with odd rows shifted by half a tile, and y grows downward. With
    /// tileSize (100,50), cell y=3 x=2 gives (250,-150). With center it gives (300,-125).
    /// </summary>
    public Vector3 GetTilePos(int y, int x, bool center = false)
    {
        Vector3 pos = Vector3.zero;
        pos.x = x * tileSize.x + (y % 2) * (tileSize.x / 2.0f);
        pos.y = -y * tileSize.y;
        if (center)
        {
            pos.x += tileSize.x / 2.0f;
            pos.y += tileSize.y / 2.0f;
        }
        return pos;
    }

    public int viewSize = 20;
    public bool upMap = true;

    /// <summary>
    /// Returns early unless the camera moved to another tile or force is set. Start passes force
    /// because the stored tile begins at (0,0).
    /// </summary>
    public void updatemap(bool force = false)
    {
        screenPos = tileCamera.transform.localPosition;
        // The camera column is computed without the half-tile shift of odd rows.
        int tileColumn = Mathf.FloorToInt( screenPos.x / tileSize.x);
        int tileRow = Mathf.FloorToInt( -screenPos.y / tileSize.y);
        if (tileColumn == screenPosTile.x && tileRow == screenPosTile.y && !force)
        {
            return;
        }

        screenPosTile.x = tileColumn;
        screenPosTile.y = tileRow;

        List<int> removeList = new List<int>();
        foreach (var kvp in tileMap)
        {
            int ix = kvp.Key % tilenumW;
            int iy = kvp.Key / tilenumW;
            // A sprite is recycled when its cell lies more than viewSize tiles from the camera
            // tile along either axis.
            if (Mathf.Abs(ix - (int)screenPosTile.x) > viewSize
                || Mathf.Abs(iy - (int)screenPosTile.y) > viewSize)
            {
                removeList.Add(kvp.Key);
                freeTileMap.Add(kvp.Value);
                kvp.Value.gameObject.SetActive(false);
            }
        }
        // Keys are removed after the loop because a Dictionary cannot be changed while it is
        // enumerated.
        foreach (var key in removeList)
        {
            tileMap.Remove(key);
        }

        // Covers a square of (2*viewSize+1)² cells, 41×41 with the default of 20. Only in-map
        // cells that are non-zero, not yet shown, and have properties are filled.
        for (int cj = -viewSize; cj <= viewSize; ++cj)
        {
            for(int ci = -viewSize; ci <= viewSize; ++ci)
            {
                int tx = cj + Mathf.FloorToInt(screenPosTile.x);
                int ty = ci + Mathf.FloorToInt(screenPosTile.y);

                int key = (ty * tilenumW + tx);
                if (tx >= 0 && tx < tilenumW &&
                    ty >= 0 && ty < tilenumH &&
                    mapdata[ty, tx] > 0 && 
                    !tileMap.ContainsKey(key)
                    )
                {
                    Hashtable tinfo = GetTileInfo(ty, tx);
                    if (tinfo != null)
                    {
                        UISprite s = NewSprite();
                        // The sprite shown is the "ID" property of the cell's layer-0 tile.
                        s.spriteName = tinfo["ID"] as string;
                        //进行单元格定位
                        s.transform.localPosition = GetTilePos(ty,tx);
                        // OnTileClick parses this "y,x" name, so renaming the sprite breaks
                        // clicks.
                        s.name = ty.ToString() + "," + tx.ToString();
                        tileMap.Add(key, s);
                    }
                }
            }
        }
    }
    #endregion

    #region 事件处理
    /// <summary>
    /// Recovers the cell from the sprite name and passes it as (y, x) to the click callback.
    /// </summary>
    public void OnTileClick(GameObject tile)
    {
        var txtinfos = tile.name.Split(new char[] { ',' });
        if (tileClickFunc != null)
        {
            int cy = 0;
            int cx = 0;
            DatabaseTools.UpdateData(txtinfos[0], ref cy);
            DatabaseTools.UpdateData(txtinfos[1], ref cx);
            tileClickFunc(cy, cx);
        }
    }
    #endregion

    void Update()
    {
        // The early return in updatemap keeps this per-frame call cheap while the camera stays
        // within one tile.
        if (upMap)
        {
            updatemap();
        }
    }
    #endregion

    /// <summary>
    /// Maps an angle to 1–5 using 45° sectors, with the left half mirroring the right. For example,
    /// 100° and 260° both give 3, and 180° gives 5. An angle of exactly 337.5 matches no branch and
    /// keeps the default of 1.
    /// </summary>
    public static int GetMarchDir(float rotAngle)
    {
        //计算出从兵站所出发的方向西，上为1，顺时针旋转增加，兵站出发后可在0~7向出发，入口为相对出发方向
        int dir = 1;

        if (rotAngle < 22.5f ||
            rotAngle > 337.5f)
        {
            dir = 1;
        }
        else if (22.5f <= rotAngle && rotAngle < 67.5f)
        {
            dir = 2;
        }
        else if (67.5f <= rotAngle && rotAngle < 112.5f)
        {
            dir = 3;
        }
        else if (112.5f <= rotAngle && rotAngle < 157.5f)
        {
            dir = 4;
        }
        else if (157.5f <= rotAngle && rotAngle < 202.5f)
        {
            dir = 5;
        }
        else if (202.5f <= rotAngle && rotAngle < 247.5f)
        {
            dir = 4;
        }
        else if (247.5f <= rotAngle && rotAngle < 292.5f)
        {
            dir = 3;
        }
        else if (292.5f <= rotAngle && rotAngle < 337.5f)
        {
            dir = 2;
        }

        return dir;
    }

    /// <summary>
    /// Lays arrow icons from one cell's center toward another's, appending them to the caller's
    /// list. A green path is skipped when the list is already non-empty.
    /// </summary>
    public void AddPathIcon(GameObject pathIcon,List<GameObject> _path, int sx, int sy,int ex,int ey,bool isGreen = true)
    {
        if (isGreen && _path.Count > 0)
        {
            return;
        }
        Vector3 spos = GetTilePos(sy, sx,true);
        Vector3 epos = GetTilePos(ey, ex,true);

        // Atan2 of (dx, dy) measures clockwise from straight up. Negative results are shifted into
        // 0–360.
        float deg = Mathf.Atan2(epos.x - spos.x, epos.y - spos.y) * Mathf.Rad2Deg;
        if (deg < 0)
            deg += 360;

        Vector3 offset = epos - spos;
        // One extra icon per 200 units of distance. For example, 450 units gives num 2, so three
        // icons are placed at 1/4, 2/4 and 3/4 of the way, and green icons sit 0.2/4 further along
        // each.
        int num = (int)(Mathf.Sqrt(offset.x * offset.x + offset.y * offset.y)*0.005f);
        for (int i = 0; i < num + 1; i++)
        {
            GameObject go = GameObject.Instantiate(pathIcon);
            go.transform.parent = transform;
            go.SetActive(true);
            go.transform.localPosition = new Vector3(spos.x + offset.x * (i + 1 + (isGreen ? 0.2f : 0f)) / (num + 2),
                spos.y + offset.y * (i + 1 + (isGreen ? 0.2f : 0f)) / (num + 2), 0);
            go.transform.localScale = Vector3.one;
            // Rotates by -deg so each icon points along the path direction.
            go.transform.localEulerAngles = new Vector3(0, 0, -deg);
            if (!isGreen)
                go.GetComponent<UISprite>().color = Color.black;

            _path.Add(go);
        }
    }
}
