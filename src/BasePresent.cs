using System;
using UnityEngine;

/// <summary>
/// The progress of a quest or an achievement toward its goal: Refresh reads the current value
/// from the player's data; Target is the goal its config sets. The content reads "current/target".
/// </summary>
public class BasePresent
{
    private readonly Func<long> _readCurrent;

    public BasePresent(long target, Func<long> readCurrent)
    {
        Target = target;
        _readCurrent = readCurrent;
        Refresh();
    }

    public long Current { get; private set; }

    public long Target { get; private set; }

    public bool IsFinish
    {
        get { return Current >= Target; }
    }

    public void Refresh()
    {
        Current = _readCurrent();
    }

    public float GetProgressBarValue()
    {
        return Mathf.Clamp01((float)Current / Target);
    }

    public string GetProgressContent()
    {
        return Math.Min(Current, Target) + "/" + Target;
    }
}
