/*
 * Death state of the monster state machine, keyed by its type name. On entry it cross-fades layer
 * 0 to Death unless that clip is already playing. It has no process step, so nothing leaves this
 * state from inside.
 */
using UnityEngine;
using System.Collections;

public class MonsterStateDeath : IState
{
    private MonsterAnimEvent _controller;

    public MonsterStateDeath(MonsterAnimEvent controller)
    {
        _controller = controller;
    }

    public string Key
    {
        get
        {
            return typeof(MonsterStateDeath).ToString();
        }
    }

    public Hashtable Data
    {
        get;
        set;
    }

    public void OnEnter()
    {
        if (!_controller.Animator.GetCurrentAnimatorStateInfo(0).IsName("Death"))
        {
            _controller.Animator.CrossFadeInFixedTime("Death", 0.01f);
        }
    }

    public void OnProcess()
    {
    }

    public void OnExit()
    {
    }

    public void Dispose()
    {
    }
}
