/*
 * Minimal string-keyed state machine. TransitionTo accepts only names listed in states, stores the
 * new state, lets subclasses react through HandleTransitionTo and then notifies OnStateTransition
 * listeners.
 */
using UnityEngine;
using System.Collections.Generic;

public class FSM : MonoBehaviour {

    public string currentState = "NONE";
    public List<string> states = new List<string>();

    public delegate void StateTransition(string toState);

    public StateTransition OnStateTransition;

    public void TransitionTo(string state)
    {
        // Unknown names are ignored, and moving to the current state still reruns the handler and
        // the notification.
        if (states.Contains(state))
        {
            currentState = state;
            HandleTransitionTo(state);
            NotifyStateTransition(state);
        }
    }

    protected virtual void HandleTransitionTo(string state)
    {

    }

    private void NotifyStateTransition(string state)
    {
        if (OnStateTransition != null)
        {
            OnStateTransition(state);
        }
    }
}
