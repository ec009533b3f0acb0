/*
 * Sends level start, fail and complete events to the DeltaDNA analytics service through its
 * singleton. The constructor must run before any report, since it sets debug logging and the
 * client version and starts the SDK with the constants. Each report builds a named GameEvent
 * tagged with the level identifier and isTutorial false, then records it.
 */
using UnityEngine;




using DeltaDNA;



public class DDNAInterface {



	public const string ENVIRONMENT_KEY= "YOUR_ENVIRONMENT_KEY";

	public const string COLLECT_URL = "https://collectYOUR_ACCOUNT_ID.deltadna.net/collect/api";

	public const string ENGAGE_URL = "https://engageYOUR_ACCOUNT_ID.deltadna.net";

	

	public DDNAInterface () 

	{

		DDNA.Instance.SetLoggingLevel (DeltaDNA.Logger.Level.DEBUG);



		DDNA.Instance.ClientVersion = "0.2.0";

		DDNA.Instance.StartSDK (ENVIRONMENT_KEY, COLLECT_URL, ENGAGE_URL);

	}



	public void ReportLevelStartedEvent(string levelIdentifier)

	{

		var evt = new GameEvent ("missionStarted").AddParam ("isTutorial", false).AddParam ("missionName", levelIdentifier);

		DDNA.Instance.RecordEvent (evt);

	}



	public void ReportLevelFailedEvent(string levelIdentifier)

	{

		var evt = new GameEvent ("missionFailed").AddParam ("isTutorial", false).AddParam ("missionName", levelIdentifier);

		DDNA.Instance.RecordEvent (evt);

	}



	public void ReportLevelCompletedEvent(string levelIdentifier)

	{

		var evt = new GameEvent ("missionCompleted").AddParam ("isTutorial", false).AddParam ("missionName", levelIdentifier);

		DDNA.Instance.RecordEvent (evt);

	}

}
