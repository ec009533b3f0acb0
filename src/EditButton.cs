/*
 * Edit button that does nothing while a pop-up is open; otherwise it runs onClick when the
 * player's level is marked online and eventsIfLevelsIsOffline when it is not.
 */
using UnityEngine;
using System.Collections.Generic;

public class EditButton : GuiButtonModeChanger
{
	public LevelPlayer player;
	public List<EventDelegate> eventsIfLevelsIsOffline;

    protected override void OnClick()
    {
		if (MainReferences.PopUpManager.hasPopUpActive) 
		{
			return;
		}
		
        if (IsTheLevelAlreadyOnline())
        {
			EventDelegate.Execute(onClick);
        }
        else
        {
			EventDelegate.Execute(eventsIfLevelsIsOffline);
        }
    }
	
	private bool IsTheLevelAlreadyOnline()
	{                                            
		return player.levelData.informationData.isOnline;
	}
}
