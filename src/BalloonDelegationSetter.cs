/*
 * In Start, connects this object's Balloon pop event to WinCondition.Trigger and its escape event
 * to LooseCondition.Trigger; all three components must be present.
 */
using UnityEngine;

public class BalloonDelegationSetter : MonoBehaviour {

	private WinCondition winCondition;
	private LooseCondition looseCondition;
	private Balloon balloon;

	void Start()
	{
		balloon = GetComponent<Balloon>();
		winCondition = GetComponent<WinCondition>();
		looseCondition = GetComponent<LooseCondition>();

		balloon.OnBalloonPopped += winCondition.Trigger;
		balloon.OnBalloonEscaped += looseCondition.Trigger;
	}

}
