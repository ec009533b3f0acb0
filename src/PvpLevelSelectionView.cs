/*
 * Builds the clickable level markers for the PvP map section from a PvPLevelsInterface and marks
 * played levels as completed. It also shows a reload button only while the owning MapScroller
 * section is active. Init stores the interface and creates one button per level. Refresh clears
 * and rebuilds the buttons. DownloadMorePvPLevelsByPlayerDemand asks for new levels, clears the
 * buttons and shows a loading indicator. Played level identifiers live in a static list shared by
 * every instance, so the marks survive re-enabling and rebuilding.
 */
using System.Collections.Generic;
using UnityEngine;

public class PvpLevelSelectionView : LevelSelectionViewOnMap
{
    /// <summary>
    /// Identifiers of played levels, kept without duplicates and never cleared here.
    /// </summary>
    private static List<string> PvpPlayedLevelsList = new List<string>();

    public MapScroller selfMapScroller;

    public GameObject loadingIndicator;
    public ActiveAt reloadButton;
    public Sprite completedCircus;
    public Sprite availableCircus;
    public Material blackAndWhite;

    /// <summary>
    /// Overrides Start without calling the base version; it only ties the reload button to the
    /// section's activation events.
    /// </summary>
    protected override void Start()
    {
        selfMapScroller.OnMapSectionActivated += ActiveStateCalled;
        selfMapScroller.OnMapSectionDeactivated += InactiveStateCalled;
    }

    public override void Init(PvPLevelsInterface pvpLevelsInterface)
    {
        this.pvpLevelsInterface = pvpLevelsInterface;
        CreateButtons();
    }

    private void ActiveStateCalled()
    {
        reloadButton.controlBoolean = true;
    }


    private void InactiveStateCalled()
    {
        reloadButton.controlBoolean = false;
    }
    private void OnEnable()
    {
        // Resets the shared level index every time the view is enabled.
        NextLevelFinder.CurrentLevelIndex = 0;

        // The activation event fires only when the state changes, so a section that is already
        // active when enabled must show the button by hand.
        if (selfMapScroller.amIActive)
        {
            ActiveStateCalled();
        }

        UpdateLevelsPassed();
    }

    public static void AddLevelToPvpAccessPurchasedList(string levelIdentifier)
    {
        // Contains is checked first, so adding the same identifier again changes nothing.
        if (!PvpPlayedLevelsList.Contains(levelIdentifier))
        {
            PvpPlayedLevelsList.Add(levelIdentifier);
        }
    }

    private void UpdateLevelsPassed()
    {
        foreach (var buttonEntry in buttons)
        {
            if (PvpPlayedLevelsList.Contains(buttonEntry.levelDataToLoad.identifier))
            {
                SetMapButtonAsCompleted(buttonEntry);
            }
        }
    }

    void SetMapButtonAsCompleted(MapButtons completedMapButton)
    {
        // Swaps in the completed sprite and disables the collider so the marker can no longer be
        // clicked. All children are then hidden before the "Check" child is shown, so this order
        // must stay.
        completedMapButton.GetComponent<SpriteRenderer>().sprite = completedCircus;
        completedMapButton.GetComponent<BoxCollider2D>().enabled = false;
        Utilities.DisableAllChildren(completedMapButton.transform);
        completedMapButton.transform.Find("Check").gameObject.SetActive(true);
    }

    public void DownloadMorePvPLevelsByPlayerDemand()
    {
        MainReferences.PresentationLayer.services.ReloadPvpLevels();
        // Hides the reload button until the section is activated again.
        reloadButton.controlBoolean = false;

        ClearButtons();
        ShowLoadingIndicator();
    }

    public override void ShowLoadingIndicator()
    {
        loadingIndicator.SetActive(true);
    }

    protected override void HideLoadingIndicator()
    {
        loadingIndicator.SetActive(false);
    }

    public override void Refresh()
    {
        // Clears, hides the indicator, rebuilds from the interface and then marks completed
        // levels; the marks need the new buttons to exist.
        ClearButtons();
        HideLoadingIndicator();
        CreateButtons();
        UpdateLevelsPassed();
    }

    protected override void ClearButtons()
    {
        foreach (var entry in buttons)
        {
            Destroy(entry.gameObject);
        }

        // Emptying the list keeps later passes from reaching destroyed buttons.
        buttons.Clear();
    }


    protected override void CreateButtons()
    {
        int numberOfLevels = pvpLevelsInterface.NumberOfLevels();

        for (int i = 0; i < numberOfLevels; i++)
        {
            // The index i selects the level data, the name suffix, the 1-based label and the
            // position child, so circusPositionsParent needs a child for every level.
            LevelData levelDataToLoad = pvpLevelsInterface.LevelData(i);

            GameObject mapButtonCreated = Instantiate(ButtonPrefab, ButtonsContainer);
            mapButtonCreated.transform.localScale = Vector3.one;
            mapButtonCreated.name = levelDataToLoad.informationData.creatorName + " " + i.ToString();

            MapButtons mapButton = mapButtonCreated.GetComponent<MapButtons>();
            mapButton.levelToLoad = levelDataToLoad.identifier;
            mapButton.levelDataToLoad = levelDataToLoad;
            mapButton.desiredModeOnClick = desiredModeOnClick;
            mapButton.typeOfGame = typeOfGame;

            // Each button gets its own copy of the shared click actions, so changing one button's
            // list leaves the others alone.
            mapButton.onClick = new List<EventDelegate>(onClickSharedActions);

            mapButton.onClickEvents += NotifyUserSelectedLevel;

            mapButton.mapLabel.text = (i + 1).ToString();
            mapButton.mapButtonIndex = i;
            mapButton.levelSelectionViewOnMap = this;

            //stupid repositioning algorithm.
            mapButtonCreated.transform.position = circusPositionsParent.GetChild(i).position;

            buttons.Add(mapButton);
        }
    }

    public override int GetNumberOfLevels()
    {
        return pvpLevelsInterface.NumberOfLevels();
    }
}
