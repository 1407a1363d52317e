/// <summary>
/// Platform hooks for the frame rate and for application and game lifecycle events.
/// </summary>
public interface IPlatformAdaptor
{
    int GetFrameRate();

    void OnApplicationStart();

    void OnGameStart();

    void OnGameRestart();

    void OnApplicationQuit();
}
