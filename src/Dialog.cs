/*
 * Serializable dialog data: a Dialog's ordered messages and end events, each message's speaker,
 * key override and end events, and each speaker's swap tween and on-screen flag.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Dialog
{
	public List<DialogMessage> messages  = new List<DialogMessage>();
	public List<EventDelegate> onDialogEnd = new List<EventDelegate> ();
}

[System.Serializable]
public class DialogMessage
{
	public CharacterEntity character;
	public CharacterMood type;
	[Tooltip ("This field is only used in non-story dialogs")]
	public string overriderKeyString = string.Empty;
	public float duration;
	public List<EventDelegate> onMessageEnd;
	public bool skippable = true;
}

[System.Serializable] 
public class CharacterTalkingAnimations
{
	public CharacterEntity character;
	public TypeOfCharacter type;
	public TweenVector3 swapper;
	public Spine.Unity.SkeletonAnimation animation;
	[ReadOnly]
	public bool isOnScreen;
}
