/*
 * One mode entry for ActiveAt, with flags tied to player initialization.
 */
using UnityEngine;
using System;

[Serializable]
public class ActiveStatesInfo : PropertyAttribute
{
	public GameModeSelector.MODE state;
	public bool activeAlsoInNonInitializedState;
	public bool activeOnlyInNonInitializedState;
}
