/*
 * Map button that first records its index on the level selection view, then runs the inherited
 * onClick list, then passes levelToLoad, desiredModeOnClick and typeOfGame to onClickEvents.
 */
using UnityEngine;

public class MapButtons : GameButtons
{
	public delegate void OnClickEvent (string levelIdentifier, GameModeSelector.MODE mode, TypeOfGame typeOfGame);	
	public OnClickEvent onClickEvents;
	
    public int mapButtonIndex;

    public LevelSelectionViewOnMap levelSelectionViewOnMap;

	public GameModeSelector.MODE desiredModeOnClick;

	[ReadOnly]
    public string levelToLoad = string.Empty;

	public TextMesh mapLabel;
	
    public LevelData levelDataToLoad;
    public TypeOfGame typeOfGame = TypeOfGame.REMOTE;

    protected override void OnClick()
    {
        if (levelSelectionViewOnMap != null)
        {
            levelSelectionViewOnMap.mapButtonIndexSelected = mapButtonIndex;
        }

        base.OnClick();

        if (onClickEvents != null)
        {
            onClickEvents(levelToLoad, desiredModeOnClick, typeOfGame);
        }
    }
}
