/*
 * Each frame, once every child target is inactive, sets timeScale back to 1 and loads the next
 * level once, unless the levels controller has a game-over message.
 */
using UnityEngine;

public class TargetsController : MonoBehaviour 
{
	public LevelsController levelsController;
	bool eogCalled;


	// Use this for initialization
	void Start () 
	{
		eogCalled = false;
	}
	
	// Update is called once per frame
	void Update () 
	{
		foreach(Transform child in transform)
		{
			// Any active child ends this frame's check early.
			if(child.gameObject.activeSelf)
				return;
		}

		Time.timeScale = 1;

	    if(levelsController != null && levelsController.gameOverMessage != string.Empty)
	    {
	        eogCalled = true;
	        Debug.Log("EOG called!");
	    }

		if (levelsController != null && !eogCalled)
	    {
	        eogCalled = true;
		  	levelsController.LoadNextLevel();
	    }
	}
}
