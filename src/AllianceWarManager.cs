/// <summary>
/// The alliance's wars (rallies) and their log. What it keeps comes with the alliance war screens,
/// which are not in the build yet; at the start of a game it has nothing to load.
/// </summary>
public class AllianceWarManager
{
    public void OnGameModeReady()
    {
    }
}
