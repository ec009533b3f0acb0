/*
 * Brings the local level archive in line with the server for one pool key, and Init must run
 * before Execute. Init builds the remote interface, the archive and the downloader, and wires
 * their callbacks. Execute asks for the remote list of identifiers and modification dates. Each
 * remote level that is missing locally or has a newer remote date is downloaded, and
 * pendingDownloads counts the requests still out. Each finished download is saved to the archive
 * and collected. When the counter reaches zero, the collected list goes to the success callback.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using GameSparks.Core;

public class LevelsSynchronizationProtocol
{
	public delegate void LevelsSynchronizationTerminatedSuccesfully(List<LevelData> addedLevels);
	public delegate void LevelsSynchronizationTerminatedUnsuccesfully();

	public LevelsSynchronizationTerminatedSuccesfully OnLevelsSynchronizationTerminatedSuccesfully;
	public LevelsSynchronizationTerminatedUnsuccesfully OnLevelsSynchronizationTerminatedUnsuccesfully;

	public LevelsArchive levelsArchive;
	public LevelDownloader levelDownloader;
	public RemoteLevelInterface remoteLevelsInterface;

	int pendingDownloads = 0;
	string levelsPoolKey = string.Empty;

	bool directoryExisted = true;
	
	List<LevelData> downloadedLevels=new List<LevelData>();
	

	public LevelsSynchronizationProtocol()
	{
	}

	public void Init(string levelsPoolKey)
	{
		this.levelsPoolKey = levelsPoolKey;
		
		remoteLevelsInterface=new RemoteLevelInterface(this.levelsPoolKey);

		levelsArchive=new LevelsArchive();
		levelsArchive.Init(this.levelsPoolKey+"_LEVEL_",out directoryExisted);
		

		remoteLevelsInterface.OnRemoteLevelsInfoDownloaded += RemoteLevelsInfoDownloaded;
		levelDownloader=new LevelDownloader(this.levelsPoolKey);
		levelDownloader.OnRemoteLevelDataDownloaded += LevelDataDownloaded;

	}

	public void Execute()
	{
		C91Debug.Log("SynchronizationProtocolCoordinator: Download remote levels "+levelsPoolKey);
		downloadedLevels.Clear();
		remoteLevelsInterface.DownloadRemoteLevelsInfo();
	}

	#region RemoteLevelDownload

	void RemoteLevelsInfoDownloaded(List<DownloadableLevelInfo> remoteLevelsInfo)
	{
		CompareRemoteLevelsWithLocalLevels(remoteLevelsInfo);
	}

	void CompareRemoteLevelsWithLocalLevels(List<DownloadableLevelInfo> remoteLevelsInfo)
	{
		foreach(DownloadableLevelInfo dd in remoteLevelsInfo)
		{
			if(!levelsArchive.ContainsFile(dd.identifier) 
				|| HasLevelBeenModifiedSinceDate(dd.DownloadIdentifier(),dd.modificationDate))
			{
				DownloadLevelData(dd.DownloadIdentifier());
			}
		}

		// Covers the case where every level is current or the remote list is empty: no download
		// callback would ever arrive, so completion is reported here instead.
		if(pendingDownloads<=0)
			NotifyLevelsSynchronized();
	}

	Boolean HasLevelBeenModifiedSinceDate(string downloadIdentifier,string date)
	{
		var localDate=levelsArchive.Load(downloadIdentifier).informationData.modificationDate;
		DateTime remoteLevelDate,localLevelDate;
		// Both dates must parse with one of the GameConstants.READABLE_DATE_FORMATS. If either
		// fails, the failure is logged and the level counts as unmodified, so it is not downloaded
		// again.
		if(DateTime.TryParseExact(date,GameConstants.READABLE_DATE_FORMATS,null,System.Globalization.DateTimeStyles.None,out remoteLevelDate)
		   && DateTime.TryParseExact(localDate,GameConstants.READABLE_DATE_FORMATS,null,System.Globalization.DateTimeStyles.None,out localLevelDate))
			return localLevelDate<remoteLevelDate; //return false if local level date > life Level date;
		Debug.LogError("Date Parse failed!: "+date+"-----"+localDate);
		return false;
	}

	void DownloadRemoteLevels(List<DownloadableLevelInfo> remoteLevelsInfo)
	{
		foreach(DownloadableLevelInfo dd in remoteLevelsInfo)
		{
			DownloadLevelData(dd.DownloadIdentifier());
		}
	}

	void DownloadLevelData(string identifier)
	{
		// The counter is raised before Download is called, so each later LevelDataDownloaded has a
		// matching increment to undo.
		pendingDownloads++;
		levelDownloader.Download(identifier);
	}

	void LevelDataDownloaded(LevelData levelData)
	{
		levelsArchive.Save(levelData,levelData.identifier);

		downloadedLevels.Add(levelData);
		
		pendingDownloads--;
		if(pendingDownloads<=0)
			NotifyLevelsSynchronized();
	}

	void NotifyLevelsSynchronized()
	{
		if(OnLevelsSynchronizationTerminatedSuccesfully!=null)
			OnLevelsSynchronizationTerminatedSuccesfully(downloadedLevels);
	}
	
	void NotifyLevelsSynchFailed()
	{
		if(OnLevelsSynchronizationTerminatedUnsuccesfully!=null)
			OnLevelsSynchronizationTerminatedUnsuccesfully();
	}

	#endregion
}
