/// <summary>
/// Equipment colors numbered upward from WHITE 0 to GOLDEN 5.
/// </summary>
public enum EQUIPMENT_COLOR
{
    WHITE = 0, GREEN, BLUE, PURPLE, ORANGE, GOLDEN
};
