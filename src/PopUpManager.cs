/*
 * Shows one pop-up at a time, chosen from the children of popUpsContainer by matching each child's
 * PopUpTypeInternalManager type against the requested type. Awake collects the children once.
 * Initialize stores the caller's event lists and flags, fills the matching child's title, message,
 * arguments and tween-end actions, plays it forward, and shows only the shared buttons whose event
 * lists have entries. While a pop-up is shown, every object in disablers is switched off.
 * TerminateNow and Terminate switch them back on, hide the buttons, play the matching pop-up
 * backward and hide the shared elements. ClosePopUpIfNonPersistent closes only pop-ups opened with
 * isPersistent false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameSparks.Core;
using GameSparks.Api.Responses;

public class PopUpManager : MonoBehaviour
{
	public enum PopUpType
	{
        Message,
        Error,
        Success,
        Leaderboard,
        Shop,
        PurchaseConfirmation,
        RateUs,
        InteractableRequest,
        Reward,
        OwnCircusMenu
	}

    protected bool isPersistent;
    protected bool ignoreTitleString;
    protected PopUpType popUpType;
    protected object arguments;
    /// <summary>
    /// Filled in Awake in the container's child order. Every child needs a
    /// PopUpTypeInternalManager, because the loops below use its members without a null check.
    /// </summary>
    protected List<GameObject> popUpsObjects = new List<GameObject>();
    protected List<EventDelegate> acceptEvents = new List<EventDelegate>();
    protected List<EventDelegate> cancelEvents = new List<EventDelegate>();
    protected List<EventDelegate> exitEvents = new List<EventDelegate>();
    protected List<EventDelegate> invisibleEvents = new List<EventDelegate>();

    /// <summary>
    /// Seconds that HideAllPopUps waits after starting the backward tweens.
    /// </summary>
    public float delayBeforeDisablingObject;
    public Transform popUpsContainer;
    public GameObject acceptButton;
    public GameObject cancelButton;
    public GameObject exitButton;
    public GameObject invisibleButton;
    public bool hasPopUpActive;
    public GameObject sharedElementsObject;
    
    //Internal events
    public List<EventDelegate> onTweenEndActions;
    /// <summary>
    /// Objects turned off for as long as a pop-up is shown and turned on again by TerminateNow or
    /// Terminate.
    /// </summary>
    public List<GameObject> disablers;

    protected virtual void Awake()
    {
        FillPopUpsList();
    }

    private void FillPopUpsList()
    {
        foreach (Transform child in popUpsContainer)
        {
            popUpsObjects.Add(child.gameObject);
        }
    }


    public virtual void Initialize(string popUpTitle, string popUpText, PopUpType popUpType,
        List<EventDelegate> acceptEvents, List<EventDelegate> cancelEvents, List<EventDelegate> exitEvents, List<EventDelegate> invisibleEvents,
        List<EventDelegate> onTweenEndActionsAccept, List<EventDelegate> onTweenEndActionsCancel,
        bool isPersistent, bool isUsingKeyStrings, bool ignoreTitleString, object arguments)
    {
        // While a dialog is active the request is dropped, not queued: nothing is stored and
        // hasPopUpActive keeps its old value.
        if (MainReferences.PresentationLayer.dialogSystem.isDialogActive)
            return;

        this.hasPopUpActive = true;
		this.popUpType = popUpType;
		this.acceptEvents = acceptEvents;
		this.cancelEvents = cancelEvents;
		this.exitEvents = exitEvents;
        this.invisibleEvents = invisibleEvents;
        this.isPersistent = isPersistent;
        this.ignoreTitleString = ignoreTitleString;
        this.arguments = arguments;

		// When isUsingKeyStrings is true, both strings are treated as localization keys and
		// replaced by their labels.
		popUpTitle = isUsingKeyStrings ? LabelLocalizationManager.GetLabel(popUpTitle) : popUpTitle;
		popUpText = isUsingKeyStrings ? LabelLocalizationManager.GetLabel(popUpText) : popUpText;

        // Hide every pop-up first, so one left from an earlier call doesn't stay on screen beside
        // the new one.
        DisableAllPopUps();


        this.sharedElementsObject.SetActive(true);

        // The caller's lists are copied before the shared onTweenEndActions are appended, so
        // repeated calls don't grow them. Both copies end with onTweenEndActions, so those run on
        // accept and on cancel alike.
        onTweenEndActionsAccept = new List<EventDelegate>(onTweenEndActionsAccept);
        onTweenEndActionsCancel = new List<EventDelegate>(onTweenEndActionsCancel);
        onTweenEndActionsAccept.AddRange(onTweenEndActions);
        onTweenEndActionsCancel.AddRange(onTweenEndActions);

        foreach (GameObject popUp in popUpsObjects)
        {
            PopUpTypeInternalManager popUpTypeManager = popUp.GetComponent<PopUpTypeInternalManager>();

            // Each child whose type matches is set up, not just the first one.
            if (this.popUpType == popUpTypeManager.type)
            {
                // With ignoreTitleString set, the title label keeps whatever text it already had.
                if(!ignoreTitleString)
					popUpTypeManager.SetTitle(popUpTitle);

                // Arguments are assigned while the child is still inactive, so a subclass that
                // reads them in OnEnable, such as the purchase pop-up, sees this call's values
                // when it is activated below.
                popUpTypeManager.arguments = this.arguments;

				popUpTypeManager.SetMessage(popUpText);
                popUpTypeManager.SetOnTweenEndActions(onTweenEndActionsAccept, onTweenEndActionsCancel);
                popUpTypeManager.PlayForward();

                // A purchase pop-up also receives the accept events for its own button.
                if(popUpTypeManager is PurchasePopUpTypeInternalManager)
                    ((PurchasePopUpTypeInternalManager)popUpTypeManager).eventManager.SetEvents(this.acceptEvents);

                popUp.SetActive(true);
            }
        }

        // Each event list must be non-null, because Count is read directly. An empty list hides
        // its button.
        if(acceptEvents.Count > 0)
        {
            // For PurchaseConfirmation the shared accept button is not shown but still receives
            // the events.
            if(this.popUpType != PopUpType.PurchaseConfirmation)
                acceptButton.SetActive(true);

			acceptButton.GetComponent<PopUpEventManager>().SetEvents(acceptEvents);
		}
        else
            acceptButton.SetActive(false);

        if(cancelEvents.Count>0)
		{
            cancelButton.SetActive(true);
			cancelButton.GetComponent<PopUpEventManager>().SetEvents(cancelEvents);
        }
        else
            cancelButton.SetActive(false);

        if (exitEvents.Count > 0)
        {
            exitButton.SetActive(true);
            exitButton.GetComponent<PopUpEventManager>().SetEvents(exitEvents);
        }
        else
            exitButton.SetActive(false);

        if (invisibleEvents.Count > 0)
        {
            invisibleButton.SetActive(true);
            invisibleButton.GetComponent<PopUpEventManager>().SetEvents(invisibleEvents);
        }
        else
            invisibleButton.SetActive(false);

        //Disable tappables system
        foreach(GameObject disabler in disablers)
        {
            disabler.SetActive(false);
        }
    }

    public void DisableAllPopUps()
    {
        foreach (GameObject popUp in popUpsObjects)
        {
            popUp.SetActive(false);
        }
    }

    public void DisableSharedElementsObject()
    {
        this.sharedElementsObject.SetActive(false);
    }

    /// <summary>
    /// Returns the message label of the first child of type Message, whether or not it is active,
    /// or null if there is none.
    /// </summary>
    public UILabel GetMessageContainer()
    {
        foreach (GameObject popUp in popUpsObjects)
        {
            PopUpTypeInternalManager popUpTypeManager = popUp.GetComponent<PopUpTypeInternalManager>();

            if(popUpTypeManager.type == PopUpType.Message)
                return popUpTypeManager.messageLabel;
        }

        return null;
    }

    /// <summary>
    /// Uses TerminateNow, so the backward tween runs the cancel-side end actions.
    /// </summary>
    public void ClosePopUpIfNonPersistent()
    {
        if(!isPersistent && hasPopUpActive)
            TerminateNow();
    }

    //Terminate the pop up instantly
	public virtual void TerminateNow()
	{
        // Unlike Terminate, this hides the buttons without a coroutine and always passes false to
        // PlayBackward, so the cancel-side actions run.
        this.hasPopUpActive = false;
        acceptButton.SetActive(false);
        cancelButton.SetActive(false);
        exitButton.SetActive(false);
        invisibleButton.SetActive(false);

        //Terminate pop ups
        foreach (GameObject popUp in popUpsObjects)
        {
            PopUpTypeInternalManager popUpTypeManager = popUp.GetComponent<PopUpTypeInternalManager>();

            if (this.popUpType == popUpTypeManager.type)
                popUpTypeManager.PlayBackward(false);
        }

        foreach(GameObject disabler in disablers)
        {
            disabler.SetActive(true);
        }

        DisableSharedElementsObject();
    }
    
    /// <summary>
    /// closingFromAccept picks the tween-end list: the accept-side list when true, the cancel-side
    /// list otherwise. HideAllPopUps runs synchronously up to its first yield, so the buttons are
    /// hidden and the tween started before the shared elements are hidden.
    /// </summary>
    public virtual void Terminate(bool closingFromAccept)
    {
        this.hasPopUpActive = false;

        foreach (GameObject disabler in disablers)
        {
            disabler.SetActive(true);
        }

		StartCoroutine(HideAllPopUps(closingFromAccept));
		DisableSharedElementsObject();
	}

    IEnumerator HideAllPopUps(bool closingFromAccept)
    {
        acceptButton.SetActive(false);
        cancelButton.SetActive(false);
        exitButton.SetActive(false);
        invisibleButton.SetActive(false);

        //Terminate pop ups
		foreach (GameObject popUp in popUpsObjects)
		{
            PopUpTypeInternalManager popUpTypeManager = popUp.GetComponent<PopUpTypeInternalManager>();

            if (this.popUpType == popUpTypeManager.type)
                popUpTypeManager.PlayBackward(closingFromAccept);
        }

        yield return new WaitForSeconds(delayBeforeDisablingObject);
    }
}
