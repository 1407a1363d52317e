using System.Collections;

/// <summary>
/// A state of a battle player's state machine (guard_idle, guard_attack, ...): each state acts on
/// the player it was made for.
/// </summary>
public abstract class AbstractGuardState : IState
{
    private RoundPlayer _player;

    protected AbstractGuardState(RoundPlayer player)
    {
        _player = player;
    }

    protected RoundPlayer Player
    {
        get { return _player; }
    }

    public abstract string Key { get; }

    public abstract Hashtable Data { get; set; }

    public abstract void OnEnter();

    public abstract void OnProcess();

    public abstract void OnExit();

    public abstract void Dispose();
}
