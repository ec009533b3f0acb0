/*
 * Configures a pop-up in the inspector and passes it to the shared PopUpManager. It opens after a
 * delay on start, on click, or when Initialize is called. Opening hides every object in togglers.
 * Each terminate path shows them again before telling the manager whether the pop-up ended as
 * accept or cancel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopUpCaller : MonoBehaviour {

	[Header("Functional Parameters")]
	public PopUpManager.PopUpType messageType;
	public bool initializeOnClick;
	public string titleString;
	public string messageString;
	public bool calledOnStart;
	public float delayOnStart;
	public bool ignoreTitleString;
	public bool isPersistent;
	public bool isUsingKeyStrings;
	public object arguments;

	[Header("Events")]
	public List<EventDelegate> onInitializeActions;
	public List<EventDelegate> acceptEvents;
	public List<EventDelegate> cancelEvents;
	public List<EventDelegate> exitEvents;
	public List<EventDelegate> invisibleEvents;
	public List<EventDelegate> onTweenEndActionsAccept;
	public List<EventDelegate> onTweenEndActionsCancel;

	public List<GameObject> togglers;

	protected UILabel messageContainer;

	IEnumerator Start() {
		if (calledOnStart) {
			// Start runs as a coroutine, so the wait happens once, before the only automatic open.
			yield return new WaitForSeconds(delayOnStart);
			Initialize();
		}
	}

	void OnClick() {
		if (initializeOnClick) {
			Initialize();
		}
	}

	public void Initialize() {
		// Does nothing while another pop-up or a dialog is active: the togglers stay visible and
		// onInitializeActions does not run.
		if (!MainReferences.PopUpManager.hasPopUpActive && !MainReferences.PresentationLayer.dialogSystem.isDialogActive) {
			foreach (GameObject g in togglers) {
				g.SetActive(false);
			}

			// These actions run before the manager builds the pop-up.
			EventDelegate.Execute(onInitializeActions);

			MainReferences.PopUpManager.Initialize(
				titleString, messageString, messageType, acceptEvents, cancelEvents, exitEvents, invisibleEvents,
				onTweenEndActionsAccept, onTweenEndActionsCancel, isPersistent, isUsingKeyStrings, ignoreTitleString, arguments
			);
		}
	}

	public void TerminateAsCancel() {
		foreach (GameObject g in togglers) {
			g.SetActive(true);
		}

		MainReferences.PopUpManager.Terminate(false);
	}

	public void TerminateAsAccept() {
		foreach (GameObject g in togglers) {
			g.SetActive(true);
		}

		MainReferences.PopUpManager.Terminate(true);
	}

	public void TerminateDelayed(string label, float delay, bool asAccept) {
		// Runs as a coroutine on this object, so deactivating or destroying it before the delay
		// ends stops the termination.
		StartCoroutine(TerminateWithDelay(label, delay, asAccept));
	}

	IEnumerator TerminateWithDelay(string label, float delay, bool asAccept) {
		yield return new WaitForSeconds(delay);
		foreach (GameObject g in togglers) {
			g.SetActive(true);
		}

		MainReferences.PopUpManager.Terminate(asAccept);
	}
}
