/// <summary>
/// Game data exposing a numeric internal ID, a string ID and a name.
/// </summary>
public interface IGameData
{
    long InternalID { get; }

    string ID { get; }

    string Name { get; }
}
