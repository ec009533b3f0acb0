/*
 * Builds one map button per game level and sets each button's look and clickability from the
 * player's completion results. CreateButtons sorts the levels by identifier, creates a button per
 * level, wires its click data and places it on the matching child of the positions parent. A
 * shared pass, UpdateButtonState, then walks the buttons in order and carries the index of the
 * last completed level. That index decides whether each later level is available or locked.
 * OnEnable re-runs only that pass over the existing buttons, while Refresh destroys every button
 * and rebuilds them all.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameLevelsOnMapSelectionView : LevelSelectionViewOnMap {

    public ModeCalledOnButtonClick modeActiveOnEditor;

    [Header ("States")]
    public Material disabledSpriteMaterial;
    public Material enabledSpriteMaterial;

    public Sprite lockedCircus;
    public Sprite completedCircus;
    public Sprite availableCircus;

    /// <summary>
    /// Left empty on purpose, so when the base class calls Start again after the app resumes,
    /// nothing is rebuilt here.
    /// </summary>
    protected override void Start () {

    }

    /// <summary>
    /// Buttons are created as soon as the interface is stored, because CreateButtons reads the
    /// level count and data from it.
    /// </summary>
    public override void Init(GameLevelsInterface gameLevelsInterface) {
        this.gameLevelsInterface = gameLevelsInterface;
        CreateButtons();
    }

    private void OnEnable() {
        UpdateLevelsPassed();
    }

    /// <summary>
    /// Recomputes every existing button's state without recreating it, using the same chained
    /// lastCircusCompleted logic as CreateButtons. It assumes the level order still matches the
    /// sort made when the buttons were built.
    /// </summary>
    private void UpdateLevelsPassed () {
        int lastCircusCompleted = 0;
        for (int i = 0; i < buttons.Count; i++) {
            LevelData ld = gameLevelsInterface.LevelData(i);
            UpdateButtonState(i, ld, buttons[i].gameObject, ref lastCircusCompleted);
        }
    }

    public override void Refresh () {
        // Clearing must come before CreateButtons; otherwise old and new buttons would sit in the
        // same list and overlap on the map.
        ClearButtons();
        HideLoadingIndicator();
        CreateButtons();
    }

    protected override void ClearButtons () {
        foreach (MapButtons button in buttons) {
            // Unity's Destroy only takes effect at the end of the frame, so the objects may still
            // exist briefly after the list is cleared below.
            Destroy(button.gameObject);
        }
        buttons.Clear();
    }

    protected override void CreateButtons() {

        int numberOfLevels = gameLevelsInterface.NumberOfLevels();
        int lastCircusCompleted = 0;

        // Sorting first makes button index i, level data i and position child i all refer to the
        // same level in identifier order.
        gameLevelsInterface.SortLevelsByIdentifier();

        for(int i = 0; i < numberOfLevels; i++) {
            LevelData ld = gameLevelsInterface.LevelData(i);
            GameObject newButton = GameObject.Instantiate(ButtonPrefab, ButtonsContainer);
            newButton.transform.localScale = Vector3.one;
            newButton.name = ld.informationData.creatorName + " " + i;

            MapButtons mapButton = newButton.GetComponent<MapButtons>();
            mapButton.levelDataToLoad         = ld;
            mapButton.levelToLoad             = ld.identifier;
            mapButton.desiredModeOnClick      = this.desiredModeOnClick;
            mapButton.typeOfGame              = this.typeOfGame;
            // Each button gets its own copy of the shared action list, so changes to one button's
            // list do not reach the others or the source list.
            mapButton.onClick                 = new List<EventDelegate>(this.onClickSharedActions);
            mapButton.onClickEvents          += NotifyUserSelectedLevel;
            mapButton.mapLabel.text           = ld.informationData.number.ToString();
            mapButton.mapButtonIndex          = i;
            mapButton.levelSelectionViewOnMap = this;

            // State is set inside the loop, in index order, because each level's state depends on
            // lastCircusCompleted as left by the level before it.
            UpdateButtonState (i, ld, newButton, ref lastCircusCompleted);

            if(circusPositionsParent.childCount > i) {
                newButton.transform.position = circusPositionsParent.GetChild(i).position;
            }
            else {
                // When there are more levels than position children, the extra buttons are stacked
                // one world unit apart upward from the origin; for example, button 5 goes to (0,
                // 5, 0).
                newButton.transform.position = Vector3.zero + new Vector3(0, 1 * i, 0);
            }

            buttons.Add(mapButton);
        }

    }

    /// <summary>
    /// Level 0 is never locked. Any other level is completed, available if the level just before it
    /// is completed, or locked otherwise. For example, with results [done, not, not], index 0 sets
    /// last to 0, index 1 sees last == 0 and becomes available, and index 2 sees last still 0, not
    /// 1, and is locked.
    /// </summary>
    private void UpdateButtonState (int index, LevelData ld, GameObject newButton, ref int lastCircusCompleted) {
        if (index == 0) {
            if (IsThisLevelCompleted(ld.identifier)) {
                SetCircusAsCompleted(newButton);
                lastCircusCompleted = index;
            } else {
                SetCircusAsAvailable(newButton);
                // Without the -1, the starting value 0 would equal index - 1 for level 1, which
                // would show level 1 as available even though level 0 is not done.
                lastCircusCompleted = -1;
            }
        } else {
            if (IsThisLevelCompleted(ld.identifier)) {
                SetCircusAsCompleted(newButton);
                lastCircusCompleted = index;
            } else {
                if (lastCircusCompleted == (index - 1)) {
                    SetCircusAsAvailable(newButton);
                } else {
                    SetCircusAsLocked(newButton);
                }
            }
        }
    }

    private bool IsThisLevelCompleted (string levelIdentifier) {
        // This is a linear scan, so one full state pass costs levels times results comparisons; a
        // level counts as done if any matching result has isCompleted set.
        List<LevelResult> levelResults = MainReferences.PresentationLayer.services.playerData.levelStatistics.results;
        foreach (LevelResult results in levelResults) {
            if (results.levelIdentifier == levelIdentifier && results.isCompleted) {
                return true;
            }
        }
        return false;
    }

    private void SetCircusAsLocked (GameObject circusButton) {
        SpriteRenderer spriteRender = circusButton.GetComponent<SpriteRenderer>();
        spriteRender.sprite = lockedCircus;
        // Disabling the collider is what stops a locked button from receiving clicks; the sprite
        // and material only change how it looks.
        circusButton.GetComponent<Collider2D>().enabled = false;
        spriteRender.material = disabledSpriteMaterial;
    }

    private void SetCircusAsCompleted (GameObject circusButton) {
        SpriteRenderer spriteRender = circusButton.GetComponent<SpriteRenderer>();
        spriteRender.sprite = completedCircus;
        circusButton.GetComponent<Collider2D>().enabled = true;
        spriteRender.material = enabledSpriteMaterial;
    }

    private void SetCircusAsAvailable (GameObject circusButton) {
        SpriteRenderer spriteRender = circusButton.GetComponent<SpriteRenderer>();
        spriteRender.sprite = availableCircus;
        circusButton.GetComponent<Collider2D>().enabled = true;
        spriteRender.material = enabledSpriteMaterial;
    }

    public override int GetNumberOfLevels() {
        return gameLevelsInterface.NumberOfLevels();
    }

    public enum ModeCalledOnButtonClick {
        DEVELOPER_MODE,
        BUILD_MODE
    }

}
