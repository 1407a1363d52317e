using System.Collections.Generic;

/// <summary>
/// Holds states by Key and runs one at a time. A state may move the machine on from inside its own
/// OnEnter; the state set last stays current.
/// </summary>
public class StateMachine
{
    private readonly Dictionary<string, IState> _states = new Dictionary<string, IState>();
    private IState _current;

    public void AddState(IState state)
    {
        _states[state.Key] = state;
    }

    public void SetState(IState state)
    {
        IState previous = _current;
        _current = state;
        if (previous != null)
        {
            previous.OnExit();
        }
        state.OnEnter();
    }

    public void SetState(string key)
    {
        IState state;
        if (_states.TryGetValue(key, out state))
        {
            SetState(state);
        }
    }

    public void Process()
    {
        if (_current != null)
        {
            _current.OnProcess();
        }
    }

    public void Dispose()
    {
        IState current = _current;
        _current = null;
        if (current != null)
        {
            current.OnExit();
        }
        foreach (IState state in _states.Values)
        {
            state.Dispose();
        }
        _states.Clear();
    }
}
