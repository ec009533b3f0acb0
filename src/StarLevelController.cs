using UnityEngine;
using System;

public class StarLevelController : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}
	// Update is called once per frame
	void Update () {
	}
	void OnClick(){
		// Records the current UTC time, in PlayerPrefsStrings.TimeFormat, as the countdown start.
		// It then opens the star level.
		string timer = System.DateTime.UtcNow.ToString(PlayerPrefsStrings.TimeFormat);
		PlayerPrefs.SetString(PlayerPrefsStrings.Countdown,timer);
		PlayerPrefs.SetString(PlayerPrefsStrings.Level,"Star");
		Application.LoadLevel("Soccer - Game");
	}
}
