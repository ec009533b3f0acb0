/*
 * Shows or hides each direct child by the current game mode, in edit mode as well as play. Start
 * collects the children, adds an ActiveAt to any child that lacks one and points it back here, and
 * it reruns whenever the children or the inspector values change. Each frame every collected child
 * is checked against its entry for the current mode. When a child's active state flips, the UIGrid
 * is told to reposition.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class ChildrenEnablerFromGameState : MonoBehaviour
{
	public bool useGrid = true;

	List<ActiveAt> activeAtChildrenList = new List<ActiveAt> ();

	UIGrid grid;
	
	void Start ()
	{
		if (useGrid && grid == null) {
			grid = GetComponent<UIGrid> ();
		}
		
		CheckIfChildrenHaveActiveAtComponent ();
	}
	
	void Update ()
	{
		foreach (ActiveAt a in activeAtChildrenList) {
			ToggleDependingOnState (a);
		}
	}
	
	void OnTransformChildrenChanged ()
	{
		Start ();
	}
	
	void OnValidate ()
	{
		Start ();
	}
	
	void CheckIfChildrenHaveActiveAtComponent ()
	{
		activeAtChildrenList.Clear ();
		activeAtChildrenList = new List<ActiveAt> ();
		
		foreach (Transform child in this.transform) {
			if (child.GetComponent<ActiveAt> () == null) {
				child.gameObject.AddComponent<ActiveAt> ();
			}
			
			activeAtChildrenList.Add (child.GetComponent<ActiveAt> ());
			
			child.GetComponent<ActiveAt> ().parent = this;
		}
	}
	
	void ToggleDependingOnState (ActiveAt childrenObject)
	{
		if (childrenObject == null) {
			return;
		}
		
		bool wasActiveAlreadyBeforeUpdate = childrenObject.gameObject.activeSelf;
		
		// A matching entry goes through EnableObject; otherwise an entry for MODE.ALL turns the
		// child on, and having neither turns it off.
		ActiveStatesInfo stateInfo = childrenObject.GetActiveStateInfo (MainReferences.GameModeSelector.currentMode);
		
		if (stateInfo != null) {
			EnableObject (childrenObject, stateInfo);
		} else {
			if (childrenObject.Contains (GameModeSelector.MODE.ALL)) {
				childrenObject.gameObject.SetActive (true);
			} else {
				childrenObject.gameObject.SetActive (false);
			}
		}
		
		// Only an actual change of state triggers a reposition, so frames where nothing changes
		// cause no layout work.
		if (wasActiveAlreadyBeforeUpdate != childrenObject.gameObject.activeSelf) {
			if (useGrid) {
				grid.repositionNow = true;
			}
		}
	}
	
	void EnableObject (ActiveAt targetObject, ActiveStatesInfo stateInfo)
	{
		if (targetObject.isThisADeveloperButton) {
			targetObject.gameObject.SetActive (false);
			return;
		}
		
		if (!targetObject.controlBoolean) {
			targetObject.gameObject.SetActive (false);
			return;
		}
		
		if (!targetObject.controlBoolean2) {
			targetObject.gameObject.SetActive (false);
			return;
		}

		// For PLAY and TEST_OWN, initialization decides: activeOnlyInNonInitializedState shows the
		// object only before the player is initialized, activeAlsoInNonInitializedState shows it
		// always, and with neither flag it shows only after initialization. Other modes show it.
		if (ActiveAt.ModesThatDependOnInitializedState.Contains (MainReferences.GameModeSelector.currentMode)) {
			if (stateInfo.activeOnlyInNonInitializedState) {
				if (!MainReferences.PresentationLayer.player.initialized) {
					targetObject.gameObject.SetActive (true);
				} else {
					targetObject.gameObject.SetActive (false);
				}
			} else if (stateInfo.activeAlsoInNonInitializedState) {
				targetObject.gameObject.SetActive (true);
			} else if (!stateInfo.activeOnlyInNonInitializedState) {
				if (MainReferences.PresentationLayer.player.initialized) {
					targetObject.gameObject.SetActive (true);
				} else {
					targetObject.gameObject.SetActive (false);
				}
			} else {
				targetObject.gameObject.SetActive (false);
			}
		} else if (targetObject.isThisADeveloperButton) {
			targetObject.gameObject.SetActive (false);
		} else {
		targetObject.gameObject.SetActive (true);
		}
	}
}
