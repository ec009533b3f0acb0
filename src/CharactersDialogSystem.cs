/*
 * Runs a story dialog. Init either picks a Dialog from fullGameDialogs by circus index or takes a
 * custom one, then hides the tap-to-continue object, opens the panel and shows the first message.
 * Each ShowNextMessage call fires the previous message's onMessageEnd events, advances
 * currentMessageID, loads the localized text and brings that message's character on screen. After
 * the last message, TerminateNow restores the tap object, hides the characters, fires onDialogEnd
 * and closes the panel.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using System.Collections;

public class CharactersDialogSystem : MonoBehaviour 
{
	/// <summary>
	/// Prefix for the default localization key; dialog 2, message 3 gives "story_dialog_2_3".
	/// </summary>
	public const string keyStringStoryPrefix = "story_dialog_";

	[Header("Dialogs")]
	public bool debugBehavior;
	public bool isDialogActive;

	[Header("References")]
	public GameObject tapToContinueObject;
	public GameObject characterDialogPanel;
	public UILabel dialogLabel;
	public List<CharacterTalkingAnimations> characters;
	public Dialog currentDialog;
	public List<Dialog> fullGameDialogs = new List<Dialog>();

	/// <summary>
	/// Remembers whether the tap object was active before the dialog, so TerminateNow can put it
	/// back the way it was.
	/// </summary>
	bool tapToContinueObjectInitialState;

	[Header("Debug")]
	[ReadOnly]
	public int currentDialogID = -1;
	[ReadOnly]
	public int currentMessageID = -1;


	/// <summary>
	/// In debug mode, dialog 0 starts by itself five seconds after the scene begins.
	/// </summary>
	IEnumerator Start ()
	{
		if (debugBehavior)
		{
			yield return new WaitForSeconds (5f);
			Init (0);
		}

		yield break;
	}

	/// <summary>
	/// Leaves currentDialogID unchanged, so default keys for this dialog's messages use whatever
	/// index was loaded last.
	/// </summary>
	public void Init (Dialog customDialog)
	{
		isDialogActive = true;
		tapToContinueObjectInitialState = tapToContinueObject.activeSelf;
		tapToContinueObject.SetActive (false);
		characterDialogPanel.SetActive (true);

		// -1 means no message has been shown yet, so the first ShowNextMessage fires no
		// onMessageEnd and advances to message 0.
		currentMessageID = -1;
		LoadDialog (customDialog);
		LoadInitialCharacters ();
		ShowNextMessage ();
	}

	public void InitIfFirstDialog (int circusID, int levelNumber)
	{
		// Only level 0 of a non-negative circus index starts its story dialog.
		if (levelNumber == 0 && circusID >= 0)
			Init (circusID);
	}

	public void Init (int circusID)
	{
		isDialogActive = true;
		tapToContinueObjectInitialState = tapToContinueObject.activeSelf;
		tapToContinueObject.SetActive (false);
		characterDialogPanel.SetActive (true);

		currentMessageID = -1;
		LoadDialog (circusID);
		LoadInitialCharacters ();
		ShowNextMessage ();
	}

	public void TerminateNow ()
	{
		// The guard keeps a second call from firing onDialogEnd again or touching the tap object
		// twice.
		if (!isDialogActive)
			return;

		isDialogActive = false;
		tapToContinueObject.SetActive (tapToContinueObjectInitialState);

		// A tap object that was active before the dialog is put back into its waiting-for-tap
		// state.
		if (tapToContinueObjectInitialState)
			tapToContinueObject.GetComponent<TapToPlay> ().SetInWaitingForTapState ();
		

		HideAllCharacters ();
		EventDelegate.Execute (currentDialog.onDialogEnd);
		characterDialogPanel.SetActive (false);
	}

	void LoadDialog (int circusIndex)
	{
		currentDialogID = circusIndex;
		LoadDialog (fullGameDialogs [circusIndex]);
	}

	void LoadDialog (Dialog newDialog)
	{
		currentDialog = newDialog;
	}

	public void ShowNextMessage ()
	{
		if (currentMessageID >= 0)
			EventDelegate.Execute (currentDialog.messages [currentMessageID].onMessageEnd);


		// With 3 messages and currentMessageID at 2, 3 >= 3, so message 2's end events fire and
		// the dialog terminates.
		if (currentMessageID + 1 >= currentDialog.messages.Count)
		{
			TerminateNow ();
			return;
		}
		
		currentMessageID++;

		LoadMessageText (currentMessageID);
		ShowCharacterIfRequestedByDialog (characters, currentMessageID);
		SetCorrectCharacterAnimation ();
	}

	public void SwapInNextCharacter ()
	{		
	}

	public void SwapOutCurrentCharacter ()
	{		
	}
		

	void LoadInitialCharacters ()
	{
		HideAllCharacters ();

		ShowCharacterIfRequestedByDialog (characters,0);
	}

	void ShowCharacterIfRequestedByDialog (List<CharacterTalkingAnimations> charactersPool, int messageID)
	{
		// Finds the entry for the message's speaker and the first entry in list order already
		// flagged as on screen; either can be null.
		CharacterTalkingAnimations characterToShow = charactersPool.FirstOrDefault (entity => entity.character == currentDialog.messages[messageID].character);
		CharacterTalkingAnimations actualTalkingCharacter = charactersPool.FirstOrDefault (entity => entity.isOnScreen == true) ;

		// The current character is swapped out only when a different speaker of the same type is
		// coming in, so characters of different types can share the screen.
		if (actualTalkingCharacter != null && actualTalkingCharacter != characterToShow && characterToShow != null && characterToShow.type == actualTalkingCharacter.type)
			SwapCharacterOut (actualTalkingCharacter);

		if (characterToShow != null && !characterToShow.isOnScreen)
			SwapCharacterIn (characterToShow);
	}

	void HideAllCharacters ()
	{
		// Snaps every character to its swapper's "to" position with no animation, then clears all
		// on-screen flags.
		foreach (CharacterTalkingAnimations character in characters)
			character.swapper.transform.localPosition = character.swapper.to;
		characters.ForEach (character => character.isOnScreen = false);
	}

	void LoadMessageText (int messageID)
	{
		// An empty overriderKeyString means the key is built from the dialog index and message
		// index.
		string keyString = currentDialog.messages[messageID].overriderKeyString == string.Empty ? keyStringStoryPrefix+currentDialogID+"_"+messageID : currentDialog.messages[messageID].overriderKeyString;

		dialogLabel.text = LabelLocalizationManager.GetDialogLabel (keyString);
	}

	void SetCorrectCharacterAnimation ()
	{		
	}
		
	void SwapCharacterOut (CharacterTalkingAnimations swappedCharacter)
	{
		// Play(true) takes a character out and Play(false) brings it in; isOnScreen tracks the
		// result for ShowCharacterIfRequestedByDialog.
		swappedCharacter.swapper.Play (true);
		swappedCharacter.isOnScreen = false;
	}

	void SwapCharacterIn (CharacterTalkingAnimations swappedCharacter)
	{
		swappedCharacter.swapper.Play (false);
		swappedCharacter.isOnScreen = true;
	}
}
