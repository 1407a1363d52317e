using UnityEngine;

/// <summary>
/// The banner over an alliance fortress on the map; GetStateString names a fortress state.
/// </summary>
public class PVPFortressBanner : MonoBehaviour
{
    /// <summary>
    /// The text of a fortress state ("building", "unDefend", "defending" ...).
    /// </summary>
    public static string GetStateString(string state)
    {
        switch (state)
        {
            case "unComplete":
                return Utils.XLAT("alliance_fort_status_unfinished");
            case "building":
                return Utils.XLAT("alliance_fort_status_under_construction");
            case "repairing":
                return Utils.XLAT("alliance_fort_status_repairing");
            case "unDefend":
                return Utils.XLAT("alliance_fort_status_ungarrisoned");
            case "defending":
                return Utils.XLAT("alliance_fort_status_garrisoned");
            case "broken":
                return Utils.XLAT("alliance_fort_status_damaged");
            case "demolishing":
                return Utils.XLAT("alliance_fort_status_demolishing");
            case null:
            case "":
                return Utils.XLAT("alliance_fort_status_not_built");
            default:
                return Utils.XLAT("alliance_war_built_name");
        }
    }
}
