/// <summary>
/// Three atlas identifiers, numbered 0 to 2 in declaration order.
/// </summary>
public enum AtlasType
{
    BasicGui,
    Gui_2,
    Scene_UI
};
