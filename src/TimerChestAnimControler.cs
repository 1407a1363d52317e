/// <summary>
/// Tracks the timed chest's animation phase as an enum whose values are separate bits. Left,
/// Coming, Leaving and Arrived only change the state while the game is in city mode; outside city
/// mode they do nothing. Init sets any state directly without that check.
/// </summary>
public class TimerChestAnimControler
{
    public enum State
    {
        left = 1 << 0,
        coming = 1 << 1,
        arrived = 1 << 2,
        leaving = 1 << 3,
    }

    public const int TIME_CHEST_ANIM_TIME = 10;

    public UnityEngine.Animator animator;

    public State state { get; private set; }

    /// <summary>
    /// Because each State is its own bit, the two displaying phases combine into one mask: arrived
    /// (4) or leaving (8) gives 12.
    /// </summary>
    public State STATE_DISPLAYING = State.arrived | State.leaving;

    public void Init(State newState)
    {
        state = newState;
    }
    public void Left()
    {
        if (GameEngine.Instance.CurrentGameMode != GameEngine.GameMode.CityMode) return;
        state = State.left;
    }

    public void Coming()
    {
        if (GameEngine.Instance.CurrentGameMode != GameEngine.GameMode.CityMode) return;
        state = State.coming;
        // The coroutine is started on the GameEngine instance and looked up by its name string.
        GameEngine.Instance.StartCoroutine("Arrived");
    }

    public void Leaving()
    {
        if (GameEngine.Instance.CurrentGameMode != GameEngine.GameMode.CityMode) return;
        state = State.leaving;
    }

    public void Arrived()
    {
        if (GameEngine.Instance.CurrentGameMode != GameEngine.GameMode.CityMode) return;
        state = State.arrived;
    }
}
