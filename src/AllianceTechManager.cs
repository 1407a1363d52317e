/// <summary>
/// The alliance's research. What it keeps comes with the alliance research screens, which are not
/// in the build yet; at the start of a game it has nothing to load.
/// </summary>
public class AllianceTechManager
{
    public void OnGameModeReady()
    {
    }
}
