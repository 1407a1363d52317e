/// <summary>
/// Three grades valued 1 to 3; the default value 0 matches none of them.
/// </summary>
public enum Grade
{
	Low = 1, Middle = 2, High = 3
}
