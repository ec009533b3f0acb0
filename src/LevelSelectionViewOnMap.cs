using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A level selection view showing its levels as circus buttons placed on the map
/// </summary>
public class LevelSelectionViewOnMap : LevelSelectionView {

    [Header ("Map")]
    public Transform circusPositionsParent;
    /// <summary>
    /// Initialised empty, so it is never null even when the inspector assigns nothing.
    /// </summary>
    public List<EventDelegate> onClickSharedActions = new List<EventDelegate>();

    [Header ("Given to each button")]
    public GameModeSelector.MODE desiredModeOnClick = GameModeSelector.MODE.PLAY;
    public TypeOfGame typeOfGame = TypeOfGame.REMOTE;

    [HideInInspector]
    public List<MapButtons> buttons = new List<MapButtons>();

    /// <summary>
    /// Index of the last map button clicked, set by the button itself
    /// </summary>
    [HideInInspector]
    public int mapButtonIndexSelected;

}
