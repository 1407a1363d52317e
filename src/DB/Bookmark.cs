using System.Collections;

namespace DB
{
    /// <summary>
    /// A map tile the player saved: where it is (k, x, y), the name given to it and its category
    /// (BookmarkType).
    /// </summary>
    public class Bookmark
    {
        public Coordinate coordinate;
        public string name = string.Empty;
        public int type = BookmarkType.Other;

        /// <summary>The tile a bookmark row is about; all zero for a row that is not a table.</summary>
        public static Coordinate DecodeLocation(object orgData)
        {
            Coordinate location = new Coordinate();
            Hashtable data = orgData as Hashtable;
            DatabaseTools.UpdateData(data, ServerConst.str_city_coordinate_k, ref location.K);
            DatabaseTools.UpdateData(data, ServerConst.str_city_coordinate_x, ref location.X);
            DatabaseTools.UpdateData(data, ServerConst.str_city_coordinate_y, ref location.Y);
            return location;
        }

        /// <summary>Takes the row's fields; missing keys leave them as they were.</summary>
        public void Decode(object orgData)
        {
            Hashtable data = orgData as Hashtable;
            if (data == null)
                return;
            coordinate = DecodeLocation(data);
            DatabaseTools.UpdateData(data, "name", ref name);
            DatabaseTools.UpdateData(data, "type", ref type);
        }
    }
}
