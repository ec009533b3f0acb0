/*
 * Button that asks for the next remote level by raising OnNextLevelCall with that level's
 * identifier, PLAY mode and REMOTE type. OnEnable hides it when there is no remote level
 * interface, the game is LOCAL, the list is empty, the index has run past the list, or the mode is
 * TEST_OWN. The position in the list is a static counter shared by every instance:
 * SaveIndexOfButtonThatStartedInnerCircusView seeds it, and each click advances it.
 */
using UnityEngine;
public class NextLevelFinder : GameButtons {
    public delegate void UserWantsNextLevel(string levelIdentifier, GameModeSelector.MODE mode, TypeOfGame typeOfGame);
    public UserWantsNextLevel OnNextLevelCall;

    [ReadOnly]
    public string nextLevelIdentifier;
    public GameObject visualObject;
    public Collider selfCollider;


    void OnEnable() {
      if(MainReferences.PresentationLayer.services.pvpLevelInterface == null) {
        DisableSelf();
        return;  
      }
      if(MainReferences.GameModeSelector.currentTypeOfGame == TypeOfGame.LOCAL) {
        DisableSelf();
        return;
      } 
      if(MainReferences.PresentationLayer.services.pvpLevelInterface.NumberOfLevels() == 0) {
        DisableSelf();
        return; 
      }
      // The button stays visible while CurrentLevelIndex is below the level count. With 4 levels,
      // index 3 passes (4 > 4 is false) and index 4 hides it.
      if( NextLevelFinder.CurrentLevelIndex + 1 > MainReferences.PresentationLayer.services.pvpLevelInterface.NumberOfLevels()) {
        DisableSelf();
        return;
      }

      if(MainReferences.GameModeSelector.currentMode == GameModeSelector.MODE.TEST_OWN) {
        DisableSelf();
        return;
      }
      EnableSelf();
    }

    protected override void OnClick() {
        if (this.OnNextLevelCall != null) {
            // The index only advances when a subscriber exists, because GetNextLevelIdentifier is
            // called inside this check.
            this.OnNextLevelCall(GetNextLevelIdentifier(), GameModeSelector.MODE.PLAY, TypeOfGame.REMOTE);
        }
        base.OnClick();
        // OnEnable is re-run to update visibility for the index that was just advanced.
        OnEnable();
    }

    void DisableSelf() {
        visualObject.SetActive(false);
        selfCollider.enabled = false;
    }

    void EnableSelf() {
        visualObject.SetActive(true);
        selfCollider.enabled = true;
    }

    public void SaveIndexOfButtonThatStartedInnerCircusView(int mapButtonIndex) {
        // The counter points one past the map button. Button 2 stores 3, so the next request
        // returns the level at index 3.
        NextLevelFinder.CurrentLevelIndex =  mapButtonIndex + 1;
    }

    public static string GetNextLevelIdentifier() {
        // The counter is incremented first and the level at its old value is returned: from 3 it
        // becomes 4 and returns index 3.
        NextLevelFinder.CurrentLevelIndex++;
        return MainReferences.PresentationLayer.services.pvpLevelInterface.LevelData(NextLevelFinder.CurrentLevelIndex - 1).identifier;
    }

    static public int CurrentLevelIndex = 0;
}
