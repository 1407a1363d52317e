/*
 * Attack state of the monster state machine, keyed by its type name. Entering it cross-fades layer
 * 0 to the Attack clip. Each process step sends the machine back to idle once no attacker remains.
 */
using UnityEngine;
using System.Collections;

public class MonsterStateAttack : IState
{
    private MonsterAnimEvent _controller;

    public MonsterStateAttack(MonsterAnimEvent controller)
    {
        _controller = controller;
    }

    public string Key
    {
        get
        {
            return typeof(MonsterStateAttack).ToString();
        }
    }

    public Hashtable Data
    {
        get;
        set;
    }

    public void OnEnter()
    {
        // Skips the cross-fade when layer 0 is already in Attack, so the clip is not restarted.
        if (!_controller.Animator.GetCurrentAnimatorStateInfo(0).IsName("Attack"))
        {
            _controller.Animator.CrossFadeInFixedTime("Attack", 0.01f);
        }
    }

    public void OnProcess()
    {
        // With the attacker set empty, control returns to the idle state's key.
        if (!_controller.HasAttacker)
        {
            _controller.StateMachine.SetState(typeof(MonsterStateIdle).ToString());
        }
    }

    public void OnExit()
    {
    }

    public void Dispose()
    {
    }
}
