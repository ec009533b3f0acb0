/*
 * Map button that, after the inherited click handling, also sends the full level data, the mode,
 * the game type and its ticket machine to onClickEventFullInformation.
 */
using UnityEngine;

public class OwnCircusButton : MapButtons
{
    public delegate void OnClickEventWithLevelData (LevelData levelData, GameModeSelector.MODE mode, TypeOfGame typeOfGame, CurrencyGenerator ticketMachine);

	public OnClickEventWithLevelData onClickEventFullInformation;
    public CurrencyGenerator ticketMachine;

    protected override void OnClick()
    {
        base.OnClick();

        if (onClickEventFullInformation != null)
        {
			onClickEventFullInformation(levelDataToLoad, desiredModeOnClick, typeOfGame, ticketMachine);
        }     
    }
}
