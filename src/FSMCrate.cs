/*
 * Crate state machine whose WOOD state untags the object and disables its Conductor, while METAL
 * tags it "Conductor" and enables it, so only metal crates relay signals.
 */
using UnityEngine;

public class FSMCrate : FSM
{

    public FSMCrate()
        : base()
    {
        
    }

    protected override void HandleTransitionTo(string state)
    {
        base.HandleTransitionTo(state);
        switch (state)
        {
            case "WOOD":
                gameObject.tag = "Untagged";
                // A Conductor component must be on the same object.
                GetComponent<Conductor>().enabled = false;
                break;
            case "METAL":
                gameObject.tag = "Conductor";
                GetComponent<Conductor>().enabled = true;
                break;
            default:
                break;
        }
    }

}
