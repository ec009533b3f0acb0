/*
 * Drives a single pop-up object. It sets the title and message labels, keeps separate accept-side
 * and cancel-side end actions, and shows or hides the object either by playing its TweenVector3
 * or, when there is none, by switching the object on or off. PopUpManager finds it by type, calls
 * the setters and PlayForward, and later calls PlayBackward with whether the close came from
 * accept.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopUpTypeInternalManager : MonoBehaviour
{
    public PopUpManager.PopUpType type;
    public UILabel titleLabel;
    public UILabel messageLabel;

    public object arguments;

    //Internal events
    public List<EventDelegate> onTweenEndActionsAccept = new List<EventDelegate>();
    public List<EventDelegate> onTweenEndActionsCancel = new List<EventDelegate>();

    /// <summary>
    /// Set in Start, so before the object's first enabled frame it is null and both Play methods
    /// fall back to SetActive.
    /// </summary>
    protected TweenVector3 tweener;

    protected virtual void Start()
    {
        tweener = GetComponent<TweenVector3>();
    }

    public void SetTitle(string text)
    {
        if(titleLabel==null)
            return;

        titleLabel.text = text;
    }

    public void SetMessage(string text)
    {
        if (messageLabel == null)
            return;

        messageLabel.text = text;
    }

    /// <summary>
    /// Both lists are copied, so later changes to the caller's lists don't affect what runs at the
    /// end of the tween.
    /// </summary>
    public void SetOnTweenEndActions(List<EventDelegate> onTweenEndActionsAccept, List<EventDelegate> onTweenEndActionsCancel)
    {
        this.onTweenEndActionsAccept = new List<EventDelegate>(onTweenEndActionsAccept);
        this.onTweenEndActionsCancel = new List<EventDelegate>(onTweenEndActionsCancel);
    }

    public void PlayForward()
    {
        if (tweener != null)
        {
            // Clears the end actions, so opening the pop-up never fires the close actions.
            tweener.onTweenEnd = new List<EventDelegate>();
            tweener.Play(true);
        }
        else
            gameObject.SetActive(true);
    }

	public void PlayBackward(bool closingFromAccept)
	{
        if (tweener != null)
        {
            // The chosen list is copied onto the tweener, so changes made there leave the stored
            // list unchanged.
            if(closingFromAccept)
                tweener.onTweenEnd = new List<EventDelegate>(onTweenEndActionsAccept);
            else
                tweener.onTweenEnd = new List<EventDelegate>(onTweenEndActionsCancel);

			tweener.Play(false);
        }
        else
			gameObject.SetActive(false);
    }
}
