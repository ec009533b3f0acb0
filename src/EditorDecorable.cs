/*
 * Advances an editor object to its next decoration when it is tapped, or double-tapped if
 * triggererType says so, but only in edit mode and when the touch hits this object. The matching
 * input event is chosen once in Start and released in OnDestroy.
 */
using UnityEngine;

public class EditorDecorable : InteractableDecorable
{
    public enum TypeOfTriggerer
    {
        DoubleTap,
        SingleTap
    }

    public TypeOfTriggerer      triggererType = TypeOfTriggerer.SingleTap;

    void Start()
    {
        switch (triggererType)
        {
            case TypeOfTriggerer.DoubleTap:
                MainReferences.InputManager.OnDoubleTouch += OnDoubleTouch;
                break;
            case TypeOfTriggerer.SingleTap:
                MainReferences.InputManager.OnTap += OnTap;
                break;
        }
    }

    private void OnTap(Vector3 touchPosition)
    {
        if (MainReferences.GameModeSelector.currentMode != GameModeSelector.MODE.EDIT)
        {
            return;
        }

        if (MainReferences.InputManager.IsInteractingWithSelf(touchPosition, this.transform))
        {
            LoadNextDecoration();
        }
    }

    private void OnDoubleTouch(Vector3 touchPosition)
    {
        if (MainReferences.GameModeSelector.currentMode != GameModeSelector.MODE.EDIT)
        {
            return;
        }

        if (MainReferences.InputManager.IsInteractingWithSelf(touchPosition, this.transform))
        {
            LoadNextDecoration();
        }
    }

    private void OnDestroy()
    {
        // With no input manager there is nothing to unsubscribe from.
        if (MainReferences.InputManager == null)
        {
            return;
        }

        // Unsubscribing follows the current triggererType, so changing it after Start leaves the
        // original handler attached.
        switch (triggererType)
        {
            case TypeOfTriggerer.DoubleTap:
                MainReferences.InputManager.OnDoubleTouch -= OnDoubleTouch;
                break;

            case TypeOfTriggerer.SingleTap:
                MainReferences.InputManager.OnTap -= OnTap;
                break;
        }
    }
}
