/*
 * Maps each AllianceWarState to its screen and keeps one of them shown. InitData stores the data,
 * builds the map and starts a per-second poll that asks the data for its current phase and
 * switches screens when it changes; screens report fresh data back through UpdateData. Release
 * stops the poll, empties the map and hides the current screen.
 */
using UnityEngine;
using System.Collections.Generic;

public class AllianceWarStateManager : MonoBehaviour
{

    public AllianceWarBaseState registeringState;
    public AllianceWarBaseState registerFailState;
    public AllianceWarBaseState matchingState;
    public AllianceWarBaseState PreparingState;
    public AllianceWarBaseState openedState;
    public AllianceWarBaseState completedState;
    private AllianceWarBaseState currentState;
    private AllianceWarBaseState nextState;
    /// <summary>
    /// Filled by InitAllStates with Add, which throws on a duplicate key, so InitData must not run
    /// twice without a Release in between.
    /// </summary>
    private Dictionary<AllianceWarActivityData.AllianceWarState, AllianceWarBaseState> states = new Dictionary<AllianceWarActivityData.AllianceWarState, AllianceWarBaseState>();

    private AllianceWarActivityData activityData;
    public System.Action<AllianceWarBaseState> OnStateChangeTo;

    private void AddEventHandler()
    {
        Oscillator.Instance.secondEvent += OnSecond;
    }
    private void OnSecond(int time = 0)
    {
        // Polls the phase every tick; SetState does nothing when the phase maps to the screen
        // already shown, so this only acts on a change.
        var state = activityData.GetAllianceWarState();
        // Screens switched by the poll are shown with requestData true, which only the screens
        // passing it on to the base act on.
        SetState(state, true);

    }
    private void InitAllStates()
    {
        states.Add(AllianceWarActivityData.AllianceWarState.Registering, registeringState);
        states.Add(AllianceWarActivityData.AllianceWarState.RegisterFail, registerFailState);
        states.Add(AllianceWarActivityData.AllianceWarState.Matching, matchingState);
        states.Add(AllianceWarActivityData.AllianceWarState.Preparing, PreparingState);
        states.Add(AllianceWarActivityData.AllianceWarState.Opened, openedState);
        states.Add(AllianceWarActivityData.AllianceWarState.Completed, completedState);
    }
    public void InitData( AllianceWarActivityData data)
    {
        AddEventHandler();
        this.activityData = data;
        InitAllStates();
    }
    public void UpdateData(AllianceWarActivityData data)
    {
        this.activityData = data;
    }
    public void SetState(AllianceWarActivityData.AllianceWarState state, bool requestData)
    {
        if (states.ContainsKey(state))
        {
            nextState = states[state];
            if (null != currentState)
            {
                // The same screen again is a no-op: it is neither hidden nor shown again.
                if (currentState != nextState)
                {
                    // The old screen is hidden before the new one gets its data and is shown, so
                    // its tick and event handlers are removed first.
                    currentState.Hide();
                    currentState = nextState;
                    currentState.SetAllianceWarData(activityData);
                    currentState.SetStateManager(this);
                    currentState.Show(requestData);
                   if(null != OnStateChangeTo)
                    {
                        OnStateChangeTo(nextState);
                    }
                }
            }
            else
            {
                currentState = nextState;
                currentState.SetAllianceWarData(activityData);
                currentState.SetStateManager(this);
                currentState.Show(requestData);
                if (null != OnStateChangeTo)
                {
                    OnStateChangeTo(nextState);
                }
            }

        }
        else
        {
            // An unmapped phase only logs and leaves the current screen as it is.
            Debug.Log("There is no state: " + state);
        }
    }

    private void RemoveEventHandler()
    {
        Oscillator.Instance.secondEvent -= OnSecond;
    }

    public void Release()
    {
        RemoveEventHandler();
        states.Clear();
        if(null != currentState)
        {
            currentState.Hide();
            currentState = null;
        }
    }
}
