/*
 * Holds the per-child rules that a ChildrenEnablerFromGameState reads every frame to decide
 * whether this object is active: a list of entries looked up by mode, plus flags that force the
 * object off.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActiveAt : MonoBehaviour
{
	[HideInInspector]
	public ChildrenEnablerFromGameState parent;

	public bool isThisADeveloperButton = false;
	
	public bool controlBoolean = true;
	public bool controlBoolean2 = true;
	
	/// <summary>
	/// These are the modes in which the player's initialization state also decides visibility.
	/// </summary>
	public static List<GameModeSelector.MODE> ModesThatDependOnInitializedState = new List<GameModeSelector.MODE> () { GameModeSelector.MODE.PLAY, GameModeSelector.MODE.TEST_OWN };
	
	public List<ActiveStatesInfo> activeStates = new List<ActiveStatesInfo> ();

	/// <summary>
	/// Returns the first entry whose mode matches, or null; any later entry with the same mode is
	/// never reached.
	/// </summary>
	public ActiveStatesInfo GetActiveStateInfo (GameModeSelector.MODE mode)
	{
		foreach (ActiveStatesInfo i in activeStates) {
			if (i.state == mode) {
				return i;
			}
		}
		
		return null;
	}
	
	public bool Contains (GameModeSelector.MODE mode)
	{
		foreach (ActiveStatesInfo i in activeStates) {
			if (i.state == mode) {
				return true;
			}
		}
		
		return false;
	}
}
