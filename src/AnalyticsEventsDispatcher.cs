/*
 * Relays level lifecycle notifications from whoever calls the Dispatch methods to any number of
 * subscribers, without either side referencing the other. Public delegate fields hold the
 * subscribers for tutorial, game, PvP and player levels. Each Dispatch method null-checks its
 * field before invoking it with the level identifier, so dispatching with no subscribers does
 * nothing. The class keeps no other state, so subscribers must attach to the same instance the
 * dispatching code calls.
 */
using UnityEngine;



public class AnalyticsEventsDispatcher 

{

	/// <summary>
	/// Tutorial levels expose only a start event, with no win, fail or complete counterpart.
	/// </summary>
	public delegate void TutorialLevelStartEvent(string levelIdentifier);

	/// <summary>
	/// These fields are public, so subscribers should use += and -=, because a plain = assignment
	/// discards every listener already attached.
	/// </summary>
	public TutorialLevelStartEvent OnTutorialLevelStartEvent;



	/// <summary>
	/// The delegate types share one signature but are distinct types, so an instance of one cannot
	/// be assigned to another category's field, while a method group can be added to any of them.
	/// </summary>
	public delegate void GameLevelStartEvent(string levelIdentifier);

	public delegate void GameLevelWinEvent(string levelIdentifier);

	public delegate void GameLevelFailEvent(string levelIdentifier);

	public delegate void GameLevelCompleteEvent(string levelIdentifier);



	public GameLevelStartEvent OnGameLevelStartEvent;

	public GameLevelWinEvent OnGameLevelWinEvent;

	public GameLevelFailEvent OnGameLevelFailEvent;

	public GameLevelCompleteEvent OnGameLevelCompleteEvent;



	public delegate void PvPLevelStartEvent(string levelIdentifier);

	public delegate void PvPLevelWinEvent(string levelIdentifier);

	public delegate void PvPLevelFailEvent(string levelIdentifier);

	public delegate void PvPLevelCompleteEvent(string levelIdentifier);



	public PvPLevelStartEvent OnPvPLevelStartEvent;

	public PvPLevelWinEvent OnPvPLevelWinEvent;

	public PvPLevelFailEvent OnPvPLevelFailEvent;

	public PvPLevelCompleteEvent OnPvPLevelCompleteEvent;



	public delegate void PlayerLevelStartEvent(string levelIdentifier);

	public delegate void PlayerLevelWinEvent(string levelIdentifier);

	public delegate void PlayerLevelFailEvent(string levelIdentifier);

	public delegate void PlayerLevelCompleteEvent(string levelIdentifier);



	public PlayerLevelStartEvent OnPlayerLevelStartEvent;

	public PlayerLevelWinEvent OnPlayerLevelWinEvent;

	public PlayerLevelFailEvent OnPlayerLevelFailEvent;

	public PlayerLevelCompleteEvent OnPlayerLevelCompleteEvent;



	//********TUTORIAL LEVEL EVENTS ************

	public void DispatchTutorialLevelStartEvent(string levelIdentifier)

	{

		// Invoking a null delegate throws, hence the check; the identifier is passed on unchanged,
		// null included, and listeners run in the order they were added.
		if (OnTutorialLevelStartEvent != null)

			OnTutorialLevelStartEvent (levelIdentifier);

	}



	//********GAME LEVEL EVENTS ************

	public void DispatchGameLevelStartEvent(string levelIdentifier)

	{

		if (OnGameLevelStartEvent != null)

			OnGameLevelStartEvent (levelIdentifier);

	}



	public void DispatchGameLevelWinEvent(string levelIdentifier)

	{

		// If a listener throws, the exception reaches the caller of this method and later
		// listeners in the chain are skipped.
		if (OnGameLevelWinEvent != null)

			OnGameLevelWinEvent (levelIdentifier);

	}



	public void DispatchGameLevelFailEvent(string levelIdentifier)

	{

		if (OnGameLevelFailEvent != null)

			OnGameLevelFailEvent (levelIdentifier);

	}



	public void DispatchGameLevelCompleteEvent(string levelIdentifier)

	{if (OnGameLevelCompleteEvent != null)

			OnGameLevelCompleteEvent (levelIdentifier);}







	//********PVP LEVEL EVENTS ************

	public void DispatchPvPLevelStartEvent(string levelIdentifier)

	{

		if (OnPvPLevelStartEvent != null)

			OnPvPLevelStartEvent (levelIdentifier);

	}



	public void DispatchPvPLevelWinEvent(string levelIdentifier)

	{

		if (OnPvPLevelWinEvent != null)

			OnPvPLevelWinEvent (levelIdentifier);

	}



	public void DispatchPvPLevelFailEvent(string levelIdentifier)

	{

		if (OnPvPLevelFailEvent != null)

			OnPvPLevelFailEvent (levelIdentifier);

	}



	public void DispatchPvPLevelCompleteEvent(string levelIdentifier)

	{

		if (OnPvPLevelCompleteEvent != null)

			OnPvPLevelCompleteEvent(levelIdentifier);

	}



	//********PLAYABLE LEVEL EVENTS ************

	public void DispatchPlayerLevelStartEvent(string levelIdentifier)

	{

		if (OnPlayerLevelStartEvent != null)

			OnPlayerLevelStartEvent (levelIdentifier);

	}



	public void DispatchPlayerLevelWinEvent(string levelIdentifier)

	{

		if (OnPlayerLevelWinEvent != null)

			OnPlayerLevelWinEvent (levelIdentifier);

	}



	public void DispatchPlayerLevelFailEvent(string levelIdentifier)

	{

		if (OnPlayerLevelFailEvent != null)

			OnPlayerLevelFailEvent (levelIdentifier);

	}



	/// <summary>
	/// Nothing here records which events fired, so a complete dispatched without a prior start is
	/// passed through as is.
	/// </summary>
	public void DispatchPlayerLevelCompleteEvent(string levelIdentifier)

	{

		if (OnPlayerLevelCompleteEvent != null)

			OnPlayerLevelCompleteEvent(levelIdentifier);

	}



}
