/*
 * Handles the main menu. Escape quits, and the play methods load gameScene after one second;
 * PlayEndless first saves level as Endless. OpenLevelsSelection mutes audio, turns off camera
 * shake and plays the tweens into level selection. ToMenu plays those tweens back and restores
 * audio and shake one second later.
 */
using UnityEngine;
using System.Collections;

public class MainMenu : MonoBehaviour {

	public string gameScene;
	public UIPlayTween[] toLevels;
	public ButtonTriggerer levelsButton;
	/// <summary>
	/// Keeps ToMenu from reversing the tweens when level selection was never opened.
	/// </summary>
	private bool inLevels;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape)){
			Application.Quit();
		}
	}
	
	public void PlayEndless(){
        PlayerPrefs.SetString("level","Endless");
		StartCoroutine("LoadGameSceneDelayed");
    }

    public void LoadGameScene() {
		StartCoroutine("LoadGameSceneDelayed");
    }

    public void OpenLevelsSelection() {
		AudioPlayer.IsAudioEnabled = false;
		Camera.main.GetComponent<ScreenShakeController>().enabler = false;
		StartCoroutine("GotoLevels");
    }

    #region WAIT
	IEnumerator LoadGameSceneDelayed(){
		yield return new WaitForSeconds(1f);
		Application.LoadLevel(gameScene);
	}
	IEnumerator GotoLevels(){
		inLevels = true;
		foreach(UIPlayTween t in toLevels){
			t.Play(true);
		}
		yield return new WaitForSeconds(1f);
		levelsButton.ResetButton();
	}

	#endregion 

	public void ToMenu(){
		if(inLevels){
			foreach(UIPlayTween t in toLevels){
				t.Play(false);
			}
			inLevels = false;
		}
		Invoke("RenableDeaultMenuBehavior", 1f);
	}

	private void RenableDeaultMenuBehavior(){
		Camera.main.GetComponent<ScreenShakeController>().enabler = true;
		AudioPlayer.IsAudioEnabled = true;
	}

}
