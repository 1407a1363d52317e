/*
 * Pairs a gem record with a count; only the count can be changed later.
 */
using DB;
public class GemDataWrapper
{
    public GemDataWrapper(GemData gemData, long count)
    {
        GemData = gemData;
        GemCount = count;
    }
    public GemData GemData { get; private set; }
    public long GemCount { get; set; }
}
