/// <summary>
/// History entry with a start time, editable content and an ally flag.
/// </summary>
public interface IHistoryData
{
    int StartTime { get; }

    string Content { get; set; }

    bool IsAlly { get; set; }
}
