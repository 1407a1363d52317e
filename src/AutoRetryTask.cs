using System;

/// <summary>
/// A retry that TaskManager runs IntervalTime seconds after it is armed, at most RetryMaxTime times.
/// </summary>
public class AutoRetryTask
{
	public Action ExecuteHandler;
	public int RetryMaxTime = 3;
	public int IntervalTime = 1;

	internal int executedCount;
	internal bool armed;
	internal float dueTime;
}
