using UnityEngine;

/**
 * This is a class for implement the application's first use tutorial.
 * It doesn't matter the game mode. What is important is that
 * this tutorial is going to be triggered only if the app has never been used,
 * doesn't matter the game mode.
 * */ 
public class FirstUseTutorial : MonoBehaviour {

	public Dialog tutorialDialog;

    /// <summary>
    /// PlayerPrefs stores ints, so the completion flag is kept as 0 or 1.
    /// </summary>
    private const int _false = 0;
    private const int _true = 1;

    public void InitTutorialIfNeeded()
    {
        // A missing key reads as 0, so the tutorial starts on a fresh install and keeps starting
        // until SetTutorialAsCompleted stores 1.
        if (PlayerPrefs.GetInt(PlayerPrefsStrings.TutorialCompleted, _false) == _false)
        {
            InitTutorial();
        }
    }

    private void InitTutorial()
    {
        // Initializes all the "tutorial" related aspects and necessities.
        MainReferences.PresentationLayer.dialogSystem.Init(tutorialDialog);	
    }

    public void SetTutorialAsCompleted()
    {
        PlayerPrefs.SetInt(PlayerPrefsStrings.TutorialCompleted, _true);
    }

    public void ResetTutorialState()
    {
        Debug.Log("Tutorial Reset Called!");
        // Writing 0 makes the next InitTutorialIfNeeded call start the tutorial again.
        PlayerPrefs.SetInt(PlayerPrefsStrings.TutorialCompleted, _false);
    }
}
