/*
 * Drives a monster model's animation through a three-state machine (idle, attack, death) that
 * Update steps every frame. The idle and attack states read HasAttacker, which is fed by
 * AddAttacker and RemoveAttacker keyed by march id, while Kill forces the death state. Start
 * registers the states and then calls Reset, which selects idle and clears the attackers. As an
 * effect target, it resolves named child transforms through a per-key cache.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonsterAnimEvent : MonoBehaviour, IVfxTarget
{
    private Animator _animator;

    private StateMachine _stateMachine = new StateMachine();
    /// <summary>
    /// Used as a set of march ids: each id maps to itself, so adding the same id twice still counts
    /// once.
    /// </summary>
    private Dictionary<long, long> _attackers = new Dictionary<long, long>();

    void Start()
    {
        _stateMachine.AddState(new MonsterStateAttack(this));
        _stateMachine.AddState(new MonsterStateDeath(this));
        _stateMachine.AddState(new MonsterStateIdle(this));
        Reset();
    }

    public Animator Animator
    {
        get
        {
            if (_animator == null)
            {
                _animator = GetComponent<Animator>();
            }
            return _animator;
        }
    }

    Dictionary<string, GameObject> m_DummyPointMap = new Dictionary<string, GameObject>();

    // Find the dummy to reduce time-consumption.
    public Transform GetDummyPoint(string key)
    {
        GameObject target;

        // Whatever FindChild returns is cached, including a missing result, so a key is searched
        // only once per instance.
        if (!m_DummyPointMap.TryGetValue(key, out target))
        {
            target = Utils.FindChild(this.gameObject, key);
            m_DummyPointMap.Add(key, target);
        }

        // A missing or destroyed child falls back to the monster's own transform.
        return target ? target.transform : this.transform;
    }

    public void Reset()
    {
        _stateMachine.SetState(typeof(MonsterStateIdle).ToString());

        _attackers.Clear();
    }

    public void AddAttacker(long marchId)
    {
        _attackers[marchId] = marchId;
    }

    public void RemoveAttacker(long marchId)
    {
        // Removing an id that is not present does nothing.
        _attackers.Remove(marchId);
    }

    public bool HasAttacker
    {
        get
        {
            return _attackers.Count > 0;
        }
    }

    public StateMachine StateMachine
    {
        get
        {
            return _stateMachine;
        }
    }

    public void Kill()
    {
        // Death has no transition out of its own, so the monster stays in it until Reset or
        // another SetState call.
        _stateMachine.SetState(typeof(MonsterStateDeath).ToString());
    }

    // Update is called once per frame
    void Update()
    {
        _stateMachine.Process();
    }

    Transform IVfxTarget.transform
    {
        get
        {
            return this.transform;
        }
    }
}
