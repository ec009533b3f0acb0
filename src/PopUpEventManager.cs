/*
 * Runs its actions list when its object is clicked; SetEvents swaps in the caller's list.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopUpEventManager : MonoBehaviour {
    public List<EventDelegate> actions = new List<EventDelegate>();

    void OnClick() {
        EventDelegate.Execute(actions);
    }

    public void SetEvents(List<EventDelegate> e) {
    	actions = e;
    }
}
