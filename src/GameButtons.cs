/*
 * Turns InputManager touch events into OnClick calls for this object's transform. A click fires
 * either at touch start, when callEventOnTouchStart is set, or on a tap that began and ended over
 * the object. The static EventCalledOnTouchStart is shared by all instances: once any button
 * clicks at touch start, every tap-based click is skipped until OnTapEnded clears the flag.
 */
using UnityEngine;

public class GameButtons : GuiButtons
{
    public bool callEventOnTouchStart = false;

    protected InputManager inputManager;

    protected bool touchStartedInSelf = false;

    protected static bool EventCalledOnTouchStart = false;

    protected virtual void Start()
    {
        inputManager = MainReferences.InputManager;

        inputManager.OnTouchStart += OnTouchStart;

        // Touch-start buttons never subscribe to OnTap, so one gesture cannot click them twice.
        if (!callEventOnTouchStart)
        {
            inputManager.OnTap += OnTap;
        }

        inputManager.OnTapEnded += OnTapEnded;
    }

    protected virtual void OnTouchStart(Vector3 touchPosition)
    {
		if (MainReferences.PopUpManager.hasPopUpActive) 
		{
			return;
		}
		
        if (inputManager.IsTouchOverlappingWithSelf(touchPosition, this.transform))
        {
            if (callEventOnTouchStart)
            {
                OnClick();
                EventCalledOnTouchStart = true;
            }

            touchStartedInSelf = true;
        }
        else
        {
            touchStartedInSelf = false;
        }
    }

    protected virtual void OnTap(Vector3 touchPosition)
    {
		if (MainReferences.PopUpManager.hasPopUpActive) 
		{
			return;
		}
		
        if (EventCalledOnTouchStart)
        {
            return;
        }

        if (touchStartedInSelf && inputManager.IsInteractingWithSelf(touchPosition, this.transform))
        {
            OnClick();
        }

        touchStartedInSelf = false;
    }

    protected virtual void OnDestroy()
    {
        // Unsubscribing stops the input manager from calling the handlers of a destroyed button.
        if (inputManager != null)
        {
            inputManager.OnTap -= OnTap;
            inputManager.OnTouchStart -= OnTouchStart;
            inputManager.OnTapEnded -= OnTapEnded;
        }
    }

    private void OnTapEnded(Vector3 touchPosition)
    {
        EventCalledOnTouchStart = false;
    }
}
