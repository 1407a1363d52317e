/*
 * Holds one kingdom entry decoded from a server Hashtable: its world ID and hot value. Each
 * coordinate property maps the world ID through the helix coordinate calculator again on every
 * read: KingdomX and KingdomY return map X and Y, and pixelOrigin returns a pixel origin on the
 * PVP map.
 */
using System.Collections;
using UnityEngine;


using DB;

public class ActiveKingdom
{
    public const int INVALID_ID = 0;
    public long WorldID;
    public long Hot;

    public ActiveKingdom()
    {

    }
    public ActiveKingdom(long worldId, int hot)
    {
        WorldID = worldId;
        Hot = hot;
    }

    public bool Decode(object orgData)
    {
        Hashtable hashOrgData = orgData as Hashtable;
        if (hashOrgData == null)
        {
            return false;
        }
        DatabaseTools.UpdateData(hashOrgData, "world_id", ref WorldID);
        DatabaseTools.UpdateData(hashOrgData, "hot", ref Hot);

        // Success needs a non-zero world ID after the update. A non-Hashtable input returns false
        // before any field is touched.
        return WorldID != INVALID_ID;
    }

    public int KingdomX
    {
        get
        {
            WorldCoordinate coord = HelixArrayCalaculater.GetCoordinate((int)WorldID);
            return coord.X;
        }
    }

    public int KingdomY
    {
        get
        {
            WorldCoordinate coord = HelixArrayCalaculater.GetCoordinate((int)WorldID);
            return coord.Y;
        }
    }


    public Vector2 pixelOrigin
    {
        get
        {
            WorldCoordinate coord = HelixArrayCalaculater.GetCoordinate((int)WorldID);
            return PVPMapData.MapData.CalculateKingdomPixelOrigin(coord.X, coord.Y);
        }
    }
}
