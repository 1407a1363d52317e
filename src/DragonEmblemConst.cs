/// <summary>
/// Holds the resource path of the emblem essence icon texture.
/// </summary>
public static class DragonEmblemConst
{
    public const string ESSENCE_ICON_PATH = "Texture/ItemIcons/emblem_essence";
}
