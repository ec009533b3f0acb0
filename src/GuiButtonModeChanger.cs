/*
 * GuiButtons with an extra inspector-set target mode field.
 */
using UnityEngine;

public class GuiButtonModeChanger : GuiButtons
{
	public GameModeSelector.MODE desiredModeOnClick;
}
