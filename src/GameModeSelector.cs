/*
 * Switches the game between modes by choosing which of the editor, player, level selection and
 * result views is active, and whether the circus interior or the level map is shown. Start applies
 * initialMode 0.3 s later through Invoke. Each later ActivateMode call records the previous mode,
 * sets currentMode and runs the matching view switch. Other classes read currentMode to change
 * their behaviour, such as skipping pops in EDIT.
 */
using UnityEngine;
using System.Collections;

public class GameModeSelector : MonoBehaviour 
{
	public	GameObject			insideOfCircus;
	public	GameObject			levelSelectionMap;
	public	TypeOfGame			currentTypeOfGame;
	public	GameModeSelector.MODE  	initialMode;
	public	GameModeSelector.MODE  	currentMode = GameModeSelector.MODE.NONE;
	public	GameModeSelector.MODE 	previousMode = GameModeSelector.MODE.NONE;
			
	public	LevelEditor 			editor;
	public	LevelPlayer 			player;
	public	LevelSelectionView		selection;
	public	LevelResultView			result;

	public enum MODE {EDIT, PLAY, LEVEL_SELECTION, NONE , ALL, RESULT, TEST_OWN, MAP_LEVEL_SELECTION, LEADERBOARD};

	void Start()
	{
		currentMode = initialMode;
		previousMode = initialMode;

		Invoke("DelayedStart",0.3f);
	}

	void DelayedStart()
	{
		ActivateMode(currentMode);
	}

	public void ActivateMode( GameModeSelector.MODE gameMode )
	{
		C91Debug.Log("ActivateMode: "+ gameMode.ToString());
		
		// Non-persistent pop-ups close only on a real mode change; reactivating the same mode also
		// sets previousMode equal to currentMode.
		if(gameMode != currentMode)
		{
			MainReferences.PopUpManager.ClosePopUpIfNonPersistent();
		}

		// NONE, ALL and LEADERBOARD have no case, so they change nothing.
		switch( gameMode )
		{
		case GameModeSelector.MODE.EDIT:
			{
				previousMode = currentMode;
				currentMode = GameModeSelector.MODE.EDIT;
				ActivateEditMode();
				break;
			}
		case GameModeSelector.MODE.PLAY:
			{
				previousMode = currentMode;
				currentMode = GameModeSelector.MODE.PLAY;
				ActivatePlayMode();
				break;
			}
		case GameModeSelector.MODE.RESULT:
			{
				previousMode = currentMode;
				currentMode = GameModeSelector.MODE.RESULT;
				ActivateResultMode();
				break;
			}
		case GameModeSelector.MODE.LEVEL_SELECTION:
			{
				previousMode = currentMode;
				currentMode = GameModeSelector.MODE.LEVEL_SELECTION;
				ActivateLevelSelectionMode();
				break;
			}
		// TEST_OWN shows the same views as PLAY.
		case GameModeSelector.MODE.TEST_OWN:
			{
				previousMode = currentMode;
				currentMode = GameModeSelector.MODE.TEST_OWN;
				ActivatePlayMode();
				break;
			}
		case GameModeSelector.MODE.MAP_LEVEL_SELECTION:
			{
				previousMode = currentMode;
				currentMode = GameModeSelector.MODE.MAP_LEVEL_SELECTION;
				ShowMapLevelSelection();
				break;
			}
		}
	}

	private void ActivateEditMode()
	{
		ShowInsideOfCircus();
		player.gameObject.SetActive(false);
		selection.gameObject.SetActive(false);
		editor.gameObject.SetActive(true);
		result.gameObject.SetActive(false);
	}

	private void ActivatePlayMode()
	{
		ShowInsideOfCircus();
		player.gameObject.SetActive(true);
		selection.gameObject.SetActive(false);
		editor.gameObject.SetActive(false);
		result.gameObject.SetActive(false);
	}

	private void ActivateResultMode()
	{
		StartCoroutine(WaitAndActivateResultMode());
	}

	/// <summary>
	/// The circus appears at once, and the views switch after 1 s only if the mode is still RESULT,
	/// so changing mode during the wait cancels the switch.
	/// </summary>
	IEnumerator WaitAndActivateResultMode()
	{
		ShowInsideOfCircus();
		yield return new WaitForSeconds(1f);
		if (currentMode != GameModeSelector.MODE.RESULT) yield break;
		player.gameObject.SetActive(false);
		selection.gameObject.SetActive(false);
		editor.gameObject.SetActive(false);
		result.gameObject.SetActive(true);
	}

	private void ActivateLevelSelectionMode()
	{
		ShowInsideOfCircus();
		player.gameObject.SetActive(false);
		selection.gameObject.SetActive(true);
		editor.gameObject.SetActive(false);
		result.gameObject.SetActive(false);
	}

	/// <summary>
	/// The circus interior and the level map are always shown opposite each other.
	/// </summary>
	private void ShowInsideOfCircus(bool showBackGround = true)
	{
		
		insideOfCircus.SetActive( showBackGround );
		levelSelectionMap.SetActive( !showBackGround );
	}

	private void ShowMapLevelSelection()
	{
		// Only the result view is hidden; the other views stay as they were.
		ShowInsideOfCircus(false);
		result.gameObject.SetActive(false);
	}

}
