/*
 * Wraps the GameSparks requests for one levels pool. Each public method sends one request and, on
 * success, converts the response and passes it to the matching delegate; errors are only logged
 * and raise no delegate. The pool key prefixes the event keys for the levels-info list and for
 * deletion, while the PvP and all-game downloads use fixed keys shared by every pool. Callers
 * subscribe to the delegates before calling, since results arrive only through them.
 */
using System.Collections.Generic;
using GameSparks.Api.Responses;
using GameSparks.Api.Requests;
using GameSparks.Core;
using UnityEngine;



public class RemoteLevelInterface
{ 
	public delegate void RemoteLevelsDownloaded(List<LevelData> pvpLevels);
	public RemoteLevelsDownloaded OnRemotePvPLevelsDownloaded;
	public RemoteLevelsDownloaded OnRemoteGameLevelsDownloaded;

	public delegate void RemoteLevelsInfoDownloaded(List<DownloadableLevelInfo> remoteLevelsData);
    public RemoteLevelsInfoDownloaded OnRemoteLevelsInfoDownloaded;
	
	public delegate void UploadableLevelInfoDownloaded(UploadableLevelInfo uploadLevelInfo);
    public UploadableLevelInfoDownloaded OnUploadableLevelInfoDownloaded;
    
    string levelsPoolKey=string.Empty;
    public RemoteLevelInterface(string levelsPoolKey)
    {
        this.levelsPoolKey = levelsPoolKey;
    }
	#region LevelsDownload
	
	public void DownloadRemoteLevelsInfo()
	{
		new LogEventRequest().SetEventKey(levelsPoolKey + "_LEVELS_INFO")
		.Send((response) => {
			if(!response.HasErrors)
			{
				C91Debug.Log("Remote level info data received "+response.ScriptData.JSON);
				List<DownloadableLevelInfo> levelData = new List<DownloadableLevelInfo>();
				// Each RemoteLevelInfo entry supplies identifier and modificationDate strings.
				// LevelsSynchronizationProtocol later parses that date against
				// GameConstants.READABLE_DATE_FORMATS.
				var rList=response.ScriptData.GetGSDataList("RemoteLevelInfo");
				foreach (var res in rList)
				{
					DownloadableLevelInfo dd=new DownloadableLevelInfo(res.GetString("identifier"),res.GetString("modificationDate"));
					levelData.Add(dd);
				}
				NotifyDownloadedRemoteLevelsInfo(levelData);
			}
			else
			{
				C91Debug.Log("Error Saving Player Data..."+response.JSONString);
			}
			
		});
	}
	
	public void DownloadPvPLevels()
	{
		new LogEventRequest().SetEventKey("PvP_LEVELS_DOWNLOAD")
		.Send((response) => {
			if(!response.HasErrors)
			{
				var jsonLevels=response.ScriptData.GetString("RemoteLevels");
				// RemoteLevels holds a JSON object with a container array. JsonUtility cannot
				// parse a top-level array, so it goes through the DownloadedLevels wrapper.
				DownloadedLevels levels=JsonUtility.FromJson<DownloadedLevels>(jsonLevels);
				NotifyPvPLevelsDownloadCompleted(levels.container);
			}
            else
            {
                C91Debug.LogError("DownloadPvPLevels has errors! " + response.JSONString);
            }
		});
	}
	

    public void DownloadAllGameLevels()
    {
        new LogEventRequest().SetEventKey("GAME_LEVELS_DOWNLOAD")
		.Send((response) => {
			if(!response.HasErrors)
			{
				var jsonLevels=response.ScriptData.GetString("RemoteLevels");
				DownloadedLevels levels=JsonUtility.FromJson<DownloadedLevels>(jsonLevels);
                NotifyGameLevelsDownloadCompleted(levels.container);
			}
            else
            {
                C91Debug.LogError("DownloadAllGameLevels has errors! " + response.JSONString);
            }
		});
    }
    
    void NotifyDownloadedRemoteLevelsInfo(List<DownloadableLevelInfo> remoteLevelsInfo)
    {
        if(OnRemoteLevelsInfoDownloaded!=null)
            OnRemoteLevelsInfoDownloaded(remoteLevelsInfo);
    }
    
    void NotifyPvPLevelsDownloadCompleted(List<LevelData> pvpLevels)
    {
        if(OnRemotePvPLevelsDownloaded!=null)
            OnRemotePvPLevelsDownloaded(pvpLevels);
    }
    
    void NotifyGameLevelsDownloadCompleted(List<LevelData> pvpLevels)
    {
        if(OnRemoteGameLevelsDownloaded!=null)
            OnRemoteGameLevelsDownloaded(pvpLevels);
    }	
	
	public void RequestUploadableLevelInfo()
	{
		// Only the returned Url is passed on, wrapped in an UploadableLevelInfo.
		new GetUploadUrlRequest().Send((response) => {
			if(response.HasErrors)
			{
				C91Debug.Log("Error requesting upload url..."+response.JSONString);
				return;
			}
			GSData data = response.ScriptData;
			string uploadURL = response.Url;
			
			UploadableLevelInfo levelInfo=new UploadableLevelInfo(uploadURL);
			NotifyDownloadedUploadableLevelInfo(levelInfo);
		});
	}
	
	void NotifyDownloadedUploadableLevelInfo(UploadableLevelInfo uploadLevelInfo)
	{
		if(OnUploadableLevelInfoDownloaded!=null)
            OnUploadableLevelInfoDownloaded(uploadLevelInfo);
	}
	#endregion
	
	#region LevelDelete
	public void DeleteLevel(string identifier)
	{
		// The result is only logged; callers get no notice of whether the delete succeeded.
		new LogEventRequest().SetEventKey(levelsPoolKey+"_LEVEL_DELETE")
			.SetEventAttribute("ID",identifier)
			.Send((response) => {
			if(!response.HasErrors)
			{
				C91Debug.Log("Remote level with identifier "+identifier+" deleted ");
			}
			else
			{
				C91Debug.Log("Error Deleting Level..."+response.JSONString);
			}
				
		});
	}
	#endregion
}

/// <summary>
/// Wrapper that JsonUtility fills from the downloaded levels JSON; the public field name container
/// must match the JSON key.
/// </summary>
public class DownloadedLevels
{
	public List<LevelData> container;
}
