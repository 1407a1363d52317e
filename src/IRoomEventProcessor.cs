/// <summary>
/// Processes a room event and reports whether processing may be skipped.
/// </summary>
public interface IRoomEventProcessor
{
    bool IsSkipAble();

    void ProcessRoomEvent(Room room);
}
