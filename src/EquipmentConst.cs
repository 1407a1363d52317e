using System.Collections.Generic;

/// <summary>
/// Constants of the equipment screens.
/// </summary>
public static class EquipmentConst
{
    /// <summary>
    /// The NGUI colour code of each equipment quality, to colour a name by it ("[" + code + "]").
    /// The colours are those of Utils' item quality colours.
    /// </summary>
    public static readonly Dictionary<int, string> QULITY_HEX_COLOR_MAP = new Dictionary<int, string>
    {
        { 0, "FFFFFF" },
        { 1, "3FD33F" },
        { 2, "3FA9F5" },
        { 3, "B45AF0" },
        { 4, "F5A623" },
        { 5, "F04B3C" }
    };
}
