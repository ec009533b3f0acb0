/*
 * Fetches the whole PvP level set in one request and reports it through the same success-callback
 * shape as the regular level sync. No local archive is involved. Init must run before Execute, so
 * that the remote interface exists and is subscribed to its PvP result.
 */
using System.Collections.Generic;
using UnityEngine;
using GameSparks.Core;

public class PvPLevelsSynchronizationProtocol
{
	public delegate void LevelsSynchronizationTerminatedSuccesfully(List<LevelData> addedLevels);
	public delegate void LevelsSynchronizationTerminatedUnsuccesfully();

	public LevelsSynchronizationTerminatedSuccesfully OnLevelsSynchronizationTerminatedSuccesfully;
	public LevelsSynchronizationTerminatedUnsuccesfully OnLevelsSynchronizationTerminatedUnsuccesfully;
	
	public RemoteLevelInterface remoteLevelsInterface;
	
	int pendingDownloads = 0;
	string levelsPoolKey = string.Empty;
	
	List<LevelData> downloadedLevels=new List<LevelData>();
	
	
	public PvPLevelsSynchronizationProtocol()
	{
	}

	public void Init(string levelsPoolKey)
	{
		this.levelsPoolKey = levelsPoolKey;

		remoteLevelsInterface=new RemoteLevelInterface(this.levelsPoolKey);

		remoteLevelsInterface.OnRemotePvPLevelsDownloaded += RemotePvPLevelsDownloaded;
	}

	public void Execute()
	{
		C91Debug.Log("SynchronizationProtocolCoordinator: Download remote levels "+levelsPoolKey);
		// Cleared before each request so listeners get only this run's levels. On a server error
		// RemoteLevelInterface only logs, so no callback here fires.
		downloadedLevels.Clear();
		remoteLevelsInterface.DownloadPvPLevels();
	}

	void RemotePvPLevelsDownloaded(List<LevelData> pvpLevels)
	{
		downloadedLevels.AddRange(pvpLevels);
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
}
