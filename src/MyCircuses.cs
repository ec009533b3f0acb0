/*
 * Picks which of the player's own circus levels to open for playtesting. Init must supply the
 * levels interface before LoadCircusesData or LoadLastSavedVersionOfLevelInEditor runs, because
 * both read from it. Start disables the object when the presentation layer is not set to open the
 * own circus on start. Otherwise Start tags the demo level with DEMO_LEVEL, so the editor reload
 * can recognise it.
 */
using System.Collections.Generic;
using UnityEngine;

public class MyCircuses : MonoBehaviour {

	public const string DEMO_LEVEL = "DEMO_LEVEL";

	[ReadOnly]
	public bool initialLevelLoaded = false;
	public bool executeOnValidateAction;
	[Header("Debug")]
	public EditorLevelDataCloner cloner;
	public LevelData demoLevel;
	public LevelData emptyLevel;

	private PlayerLevelsInterface playerLevelsInterface;

	void Start() {
		if (!MainReferences.PresentationLayer.openOwnCircusOnStart) {
			gameObject.SetActive(false);
			return;
		}

		demoLevel.identifier = DEMO_LEVEL;
	}

	public void LoadLastSavedVersionOfLevelInEditor() {
		string currentLevelIdentifier = MainReferences.PresentationLayer.editor.currentLevelData.identifier;
		if (currentLevelIdentifier == DEMO_LEVEL) {
			// The demo level reloads from the player's current level data instead of from the
			// saved levels list.
			MainReferences.PresentationLayer.OnUserPlaytestingOwnLevel(MainReferences.PresentationLayer.player.levelData);
		}
		else {	
			MainReferences.PresentationLayer.OnUserPlaytestingOwnLevel(playerLevelsInterface.LevelData(currentLevelIdentifier));
		}
	}

	void OnValidate() {
		if (executeOnValidateAction) {
			// Clearing the flag makes the inspector toggle act as a one-shot button that copies
			// the cloner's level once.
			executeOnValidateAction = false;
			demoLevel = cloner.levelToBeCloned;
		}
	}

	public void LoadCircusesData(List<LevelData> playerCircuses) {
		// Uses the demo level when the player has no levels, and otherwise the first saved level.
		LevelData sceneToLoad = demoLevel;
		if (playerLevelsInterface.NumberOfLevels() > 0) {
			sceneToLoad = playerLevelsInterface.LevelData(0);
		}

		// The flag lets only the first call open a level; later calls change nothing.
		if (!initialLevelLoaded && MainReferences.PresentationLayer.openOwnCircusOnStart) {
			initialLevelLoaded = true;
			MainReferences.PresentationLayer.OnUserPlaytestingOwnLevel(sceneToLoad);
		}
	}

	public void Init(PlayerLevelsInterface playerLevelsInterface) {
		this.playerLevelsInterface = playerLevelsInterface;
	}

}
