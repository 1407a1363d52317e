/*
 * Idle state of the monster state machine, keyed by its type name. Entering it cross-fades layer 0
 * to Idle unless Idle is already current. Each process step switches to the attack state as soon
 * as any attacker is registered.
 */
using UnityEngine;
using System.Collections;

public class MonsterStateIdle : IState
{
    private MonsterAnimEvent _controller;

    public MonsterStateIdle(MonsterAnimEvent controller)
    {
        _controller = controller;
    }

    public string Key
    {
        get
        {
            return typeof(MonsterStateIdle).ToString();
        }
    }

    public Hashtable Data
    {
        get;
        set;
    }

    public void OnEnter()
    {
        if (!_controller.Animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
        {
            _controller.Animator.CrossFadeInFixedTime("Idle", 0.01f);
        }
    }

    public void OnProcess()
    {
        // Checked every step, so an attacker added by AddAttacker triggers attack on the next
        // Update.
        if (_controller.HasAttacker)
        {
            _controller.StateMachine.SetState(typeof(MonsterStateAttack).ToString());
        }
    }

    public void OnExit()
    {
    }

    public void Dispose()
    {
    }
}
