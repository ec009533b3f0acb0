using UnityEngine;

public class SimpleLoadLevel : MonoBehaviour {
	public string levelName; //Needs complete identifier of level, not just LevelX
	// Use this for initialization
	void Start () {
	}
	/// <summary>
	/// Stores levelName as the level the game scene will load.
	/// </summary>
	void OnClick(){
		PlayerPrefs.SetString(PlayerPrefsStrings.Level,levelName);
		Application.LoadLevel("Soccer - Game");
    }
}
