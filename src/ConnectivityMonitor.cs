using UnityEngine;

using System.Collections;

using System.Collections.Generic;



/// <summary>

/// This component checks if the Internet has answers. There are some tests...

///  - check if the player levels are loaded

///  - check if the game levels are loaded

///  - check if gamesparks login was completed

///  - check if social login was completed

///  - check if the c91 parameters were downloaded

/// after the tests, this component checks periodically that the connection is still alive

/// </summary>

public class ConnectivityMonitor : MonoBehaviour

{

	[Header("FUNCTIONAL PARAMETERS")]

	public bool logChecks;

	

	[Header("REFERENCES")]

	public OnlineMonitorWaitingScreen onlineMonitorWaitingScreen;



	[Header("INITIAL CHECKS STATUS")]

	[ReadOnly]public bool playerLevelsLoaded;

	[ReadOnly]public bool gameLevelsLoaded;

	[ReadOnly]public bool socialLogin;

	[ReadOnly]public bool gameSparksLogin;

	[ReadOnly]public bool c91ParametersDownloaded;



	// events from the connection being good or not

	public delegate void OnConnectionEvents(); 

	public OnConnectionEvents OnConnectionEstablished;

	public OnConnectionEvents onConnectionStableLoop;

	public OnConnectionEvents onConnectionFailed;



	// Connection is established and we start a loop where we always check if the connection is alright, if not, fails.

	[Header("LOOP CHECK")]

	[Range(1,10)]public int maxNumberOfAllowedConsecutiveErrors = 4;

	public float timeIntervalBetweenLoopChecks = 10f;

	int consecutiveErrors;

	public bool runMonitorInEditMode = true;

	public float initialTimeOut = 5f;





	void Awake ()

	{

		EnableLoadingScreen ();

		// The loading screen is hidden only through OnConnectionEstablished. On failure it stays
		// up and the no-connection message is shown instead.
		OnConnectionEstablished += DisableLoadingScreen;



	}

	// Use this for initialization

	void Start ()

	{

		// Coroutines are started by name, so StopCoroutine with the same string can stop them.
		StartCoroutine ("CheckIfConnectionIsGood");

	}

	

	void StartConnectionLoop()

	{

		StartCoroutine ("ConnectionStatusCheckLoop");

	}





	// Check first if connection is good

	IEnumerator  CheckIfConnectionIsGood()

	{

		bool isConnectionGood = true;

		// Polls every 0.2 s and gives up on the first step where the summed time exceeds
		// initialTimeOut. With the default 5, that is roughly 25 or 26 steps.
		float timeStep = 0.2f;

		float timeAcum = 0;

		// All five flags must be set by their callbacks before the timeout. Any single one still
		// false counts as a failed connection.
		while( playerLevelsLoaded == false || gameLevelsLoaded == false || gameSparksLogin == false || socialLogin == false || c91ParametersDownloaded == false)

		{	

			yield return new WaitForSeconds(timeStep);

			timeAcum+=timeStep;

			if(timeAcum > initialTimeOut)

			{

				isConnectionGood = false;

				break;

			}

		}



		if (isConnectionGood) 

		{

			if(OnConnectionEstablished != null)

				OnConnectionEstablished();



			StartConnectionLoop();

		} 

		else

		{

			// onlineMonitorWaitingScreen must be assigned in the inspector, since it is used here,
			// in Awake and in DisableLoadingScreen without a null check.
			onlineMonitorWaitingScreen.ShowNoConnectionMessage();

			if(onConnectionFailed != null)

				onConnectionFailed();

		}



		yield return null;

	}





	// after the connection is established, we will start this loop to check frequently if the connection is still stable 

	IEnumerator ConnectionStatusCheckLoop()

	{

		while(true)

		{

			WWW webRequest = new WWW ("http://google.com");

			yield return webRequest;

			if(string.IsNullOrEmpty(webRequest.error))

			{

				// Any success resets the count, so only an unbroken run of errors counts toward
				// failure.
				consecutiveErrors = 0;

				if(onConnectionStableLoop != null)

					onConnectionStableLoop();



			}

			else

			{

				consecutiveErrors++;

				// With the defaults (4 errors, 10 s interval), failure is reported on the fourth
				// error in a row, about 30 s plus request time after the first. The loop stops
				// only if onConnectionFailed has subscribers; otherwise it keeps polling.
				if(consecutiveErrors >= maxNumberOfAllowedConsecutiveErrors && onConnectionFailed != null)

				{

					onConnectionFailed();

					

					break;

				}

				

				

			}	

			yield return new WaitForSeconds(timeIntervalBetweenLoopChecks);

		}

	}

	



	public void PlayerLevelsLoaded(List<LevelData> pvpCircuses)

	{

		if(logChecks)

			Debug.Log ("ConnectivityMonitor.playerLevelsLoaded: true");

		playerLevelsLoaded = true;

	}





	public void GameLevelsLoaded(List<LevelData> gameCircuses)

	{

		if(logChecks)

			Debug.Log ("ConnectivityMonitor.gameLevelsLoaded: true");

		gameLevelsLoaded = true;

	}





	public void GameSparksLoginCompleted()

	{

		if (logChecks)

			Debug.Log ("ConnectivityMonitor.gameSparksLogin: true");

		gameSparksLogin = true;			

	}



	public void Code91ParametersDownloaded()

	{

		if (logChecks)

			Debug.Log ("ConnectivityMonitor.c91ParametersDownloaded: true");

		c91ParametersDownloaded = true;	

	}



	public void SocialLoginCompleted()

	{

		if (logChecks)

			Debug.Log ("ConnectivityMonitor.socialLogin: true");

		socialLogin = true;

	}





	void EnableLoadingScreen()

	{

		onlineMonitorWaitingScreen.Enable ();

	}



	public void DisableLoadingScreen()

	{

		 // The disableCalled flag keeps Disable from running a second time.
		 if(!onlineMonitorWaitingScreen.disableCalled)

			onlineMonitorWaitingScreen.Disable ();

	}

}
