/*
 * Crate state machine for edit mode that toggles between WOOD and METAL when tapped. Start
 * registers it for touch-end events, and each transition retags the object, so METAL becomes
 * "Conductor" and WOOD becomes "Untagged".
 */
using UnityEngine;
using InputHandling;

public class EditorFSMCrate : FSM, ITouchEnd
{

    public EditorFSMCrate() : base()
    {
        
    }

    void Start()
    {
        MainReferences.InputManagerEvolution.RegisterForTouchEnd(transform, this);
    }

    protected override void HandleTransitionTo(string state)
    {
        base.HandleTransitionTo(state);
        switch (state)
        {
            case "WOOD":
                gameObject.tag = "Untagged";
                break;
            case "METAL":
                gameObject.tag = "Conductor";
                break;
            default:
                break;
        }
    }

    public void TouchEnd(InputHandling.Touch touch)
    {

        // A touch that moved between start and end is treated as a drag and does not toggle.
        if (touch.currentPosition != touch.initialPosition)
            return;

        Debug.Log("Touch end switch from " + currentState);  

        // Any state other than WOOD, including the initial NONE, goes to WOOD; TransitionTo
        // ignores names missing from states.
        if(currentState == "WOOD")
        {
            TransitionTo("METAL");
        }else
        {
            TransitionTo("WOOD");
        }
    }
}
