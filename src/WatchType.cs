// 观战类型
public enum WatchType 
{
	/// <summary>
	/// Implicit values: March is 0 and Rally 1, while None comes last at 2, not zero.
	/// </summary>
	March,
	Rally,
    None,
}
