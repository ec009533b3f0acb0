/*
 * Result screen shown after a level. DisplayWin or DisplayFail sets the stars and the state, but
 * the panels are chosen only when the object is next enabled, so the state must be set before
 * activation. The restart, next and level selection requests raise the matching delegates when
 * they are assigned.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelResultView : MonoBehaviour
{
	
	public enum State
	{
		WIN,
		FAIL
	}

	public delegate void RestartLevel ();

	public RestartLevel OnRestartLevel;

	public delegate void NextLevel ();

	public NextLevel OnNextLevel;

	public delegate void LevelSelection ();

	public LevelSelection OnLevelSelection;

	public Transform roulette;

	public StarsToggle starsToggle;

	public State state = State.FAIL;

	[Header ("Success")]
	public GameObject successPanel;

	public GameObject successButtons;

	public List<ActiveAt> successOnlyButtons;

	[Header ("Failure")]
	public GameObject failurePanel;

	public GameObject failureButtons;

	public List<ActiveAt> failureOnlyButtons;
	

	void OnEnable ()
	{
		// ChildrenEnablerFromGameState hides any ActiveAt whose controlBoolean is false, so
		// success-only buttons disappear on failure and failure-only buttons disappear on a win.
		foreach (ActiveAt a in successOnlyButtons) {
			a.controlBoolean = state == State.WIN;
		}

		foreach (ActiveAt a in failureOnlyButtons) {
			a.controlBoolean = state == State.FAIL;
		}

		if (state == State.WIN) {
			failurePanel.SetActive (false);
			successPanel.SetActive (true);
			
			// Success buttons show for a local game entered from PLAY and for remote games, where
			// the roulette also shows; in all other cases both stay hidden.
			if(
			   (MainReferences.GameModeSelector.currentTypeOfGame == TypeOfGame.LOCAL)
			   &&
			   (MainReferences.GameModeSelector.previousMode == GameModeSelector.MODE.PLAY)
			   ) 
			   {  
					successButtons.SetActive (true);
					roulette.gameObject.SetActive (false);
			   }
			else if(MainReferences.GameModeSelector.currentTypeOfGame == TypeOfGame.REMOTE)
			{
				successButtons.SetActive (true);
				roulette.gameObject.SetActive (true);
			}
			else
			{
				successButtons.SetActive (false);
				roulette.gameObject.SetActive (false);
			}
		} else {
			failurePanel.SetActive (true);
			successPanel.SetActive (false);
		}
	}

	void OnDisable ()
	{
		// Puts the roulette back at a fixed local position each time the screen closes.
		roulette.transform.localPosition = new Vector3 (0, 6122, -183.6f);
	}

	public void DisplayWin (int score, int stars)
	{
		starsToggle.Toggle (stars);
		state = State.WIN;
	}

	public void DisplayFail (int score)
	{
		starsToggle.Toggle (0);
		state = State.FAIL;
	}

	public void NotifyRestartLevelRequest ()
	{
		if (OnRestartLevel != null) {
			OnRestartLevel ();
		}
	}

	public void NotifyNextLevelRequest ()
	{
		if (OnNextLevel != null) {
			OnNextLevel ();
		}
	}

	public void NotifyLevelSelectionRequest ()
	{
		if (OnLevelSelection != null) {
			OnLevelSelection ();
		}
	}
}
