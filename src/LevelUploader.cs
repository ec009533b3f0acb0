/*
 * Sends level data to GameSparks one request at a time. Upload either starts a LogEventRequest at
 * once or parks the level under its URL. Each response callback clears the busy flag and pulls the
 * oldest parked URL. Repeated calls for a URL that is still waiting replace its data without
 * adding a second queue entry, so the queue keeps first-come order while the newest data for each
 * URL wins.
 */
using UnityEngine;
using System.Collections.Generic;
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

public class LevelUploader {
		
	bool isUploading;
	string levelsPoolKey=string.Empty;
	
	public delegate void LevelDataUploaded(LevelData levelData);
	public LevelDataUploaded OnLevelDataUploaded;
	
	
	Dictionary<string,LevelData> pendingUploadingURLs=new Dictionary<string, LevelData>();
	List<string> uploadURLQueue=new List<string>();
	
	public LevelUploader(string levelsPoolKey)
	{
		this.levelsPoolKey=levelsPoolKey;
	}
	
	public void Upload(string url,LevelData levelData)
	{				
		if(!isUploading)
			Upload(levelData);
		else
		{
			pendingUploadingURLs[url]=levelData;
			if(!uploadURLQueue.Contains(url))
				uploadURLQueue.Add(url);
		}
	}
	
	void Upload(LevelData levelData)
	{	
		isUploading=true;
		string data=ParseLevelDataToString(levelData);
		new LogEventRequest().SetEventKey(levelsPoolKey+"_LEVEL_UPLOAD")
			.SetEventAttribute("LEVEL", data)
			.Send((response) => {
				
				if(!response.HasErrors)
				{
					C91Debug.Log("Player Saved The level to game spark...");
					NotifyUploadedLevelData(levelData);
				}
				else
				{
					C91Debug.Log("Error Saving Level Data...");
				}
				
				// Cleared on both success and error, so a failed request does not stall the queue.
				isUploading=false;
				StartNextPendingUpload();
				
			});
	}
	
	string ParseLevelDataToString(LevelData levelData)
	{
		return JsonUtility.ToJson(levelData);
	}
	
	void NotifyUploadedLevelData(LevelData levelData)
	{
		
		if(OnLevelDataUploaded!=null)
			OnLevelDataUploaded(levelData);
	}
	
	void StartNextPendingUpload()
	{
		if(uploadURLQueue.Count>0)
		{
			var nextURL=uploadURLQueue[0];
			var levelData=pendingUploadingURLs[nextURL];
			pendingUploadingURLs.Remove(nextURL);
			uploadURLQueue.Remove(nextURL);
			// Goes back through the public Upload with isUploading now false, so the next level is
			// sent at once.
			Upload(nextURL,levelData);
		}
	}
	
}
