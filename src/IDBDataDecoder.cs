/// <summary>
/// Decodes raw data with its update time, returns success, and exposes the decoded ID.
/// </summary>
public interface IDBDataDecoder
{
    bool Decode(object orgData, long updateTime);

    long ID { get; }
}
