/*
 * Base button that runs its onClick delegates unless a pop-up is active.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuiButtons : MonoBehaviour
{
	public List<EventDelegate> onClick;
	
	protected virtual void OnClick ()
	{
		if (MainReferences.PopUpManager.hasPopUpActive) 
		{
			return;
		}
		
        EventDelegate.Execute(onClick);
	}
}
