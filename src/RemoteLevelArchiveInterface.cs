/*
 * On Start, installs a GameSparks availability callback that only logs connects and disconnects,
 * then requests a downloadable by a fixed short code. On success it stores the returned URL and
 * calls StartDownload, which only logs it.
 */
using UnityEngine;
using System;
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

public class RemoteLevelArchiveInterface : MonoBehaviour {

	// Use this for initialization
	void Start () {
		GS.GameSparksAvailable = (bool available)=>{
			if (available)
			{
				Debug.Log("gamesprak connected");
			}
			else
			{
				Debug.Log("gamespark disconnected");
			}
		};
		RequestDownloadableLink();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void RequestDownloadableLink()
	{
		new GetDownloadableRequest().SetShortCode("FO_C_LV0000000000").Send((response) => {
			// On error the link stays empty and StartDownload is not called.
			if (response.HasErrors)
			{
				Debug.Log("Error requesting downloadable link " + response.JSONString);
				return;
			}
			DateTime? lastModified = response.LastModified;
			GSData scriptData = response.ScriptData;
			string downloadableShortCode = response.ShortCode;
			long? fileSize = response.Size;
			fileDonwloadLink = response.Url;
		
			StartDownload();
		});
	}
	
	string fileDonwloadLink=string.Empty;
	void StartDownload()
	{
		Debug.Log("I'm about to start download of link "+ fileDonwloadLink);
	}
}
