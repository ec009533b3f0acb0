/*
 * Brings the local level archive up to date with a remote pool of levels and reports the levels it
 * fetched. Init builds the remote interface, the archive and the downloader for one pool key and
 * wires their callbacks, so Execute must follow Init. If the archive directory already existed,
 * remote level info is compared with local files, and only missing or newer levels are downloaded,
 * one request per level. Otherwise the remote interface fetches all levels and returns them as one
 * list. A pending counter tracks the single-level downloads, so success is reported once all of
 * them have been saved.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GameLevelsSynchronizationProtocol {

    public delegate void LevelsSynchronizationTerminatedSuccesfully(List<LevelData> addedLevels);
    public delegate void LevelsSynchronizationTerminatedUnsuccesfully();

    public LevelsSynchronizationTerminatedSuccesfully OnLevelsSynchronizationTerminatedSuccesfully;
    public LevelsSynchronizationTerminatedUnsuccesfully OnLevelsSynchronizationTerminatedUnsuccesfully;

    public LevelsArchive levelsArchive;
    public LevelDownloader levelDownloader;
    public RemoteLevelInterface remoteLevelsInterface;
    /// <summary>
    /// Number of single-level downloads requested but not yet returned; success is reported when it
    /// drops to zero.
    /// </summary>
    private int pendingDownloads = 0;

    private string levelsPoolKey = string.Empty;

    /// <summary>
    /// Filled through the out parameter of the archive's Init. When it is false, Execute fetches
    /// every level instead of comparing.
    /// </summary>
    private bool directoryExisted = true;

    private List<LevelData> downloadedLevels = new List<LevelData>();

    public void Init(string levelsPoolKey)
    {
        this.levelsPoolKey = levelsPoolKey;

        remoteLevelsInterface = new RemoteLevelInterface(this.levelsPoolKey);
        levelsArchive = new LevelsArchive();
        levelsArchive.Init("GAME_LEVEL_" ,out directoryExisted);
        
        remoteLevelsInterface.OnRemoteLevelsInfoDownloaded += RemoteLevelsInfoDownloaded;
        remoteLevelsInterface.OnRemoteGameLevelsDownloaded += RemoteGameLevelsDownloaded;
        levelDownloader = new LevelDownloader(this.levelsPoolKey);
        levelDownloader.OnRemoteLevelDataDownloaded += LevelDataDownloaded;
    }

    public void Execute()
    {
        C91Debug.Log("SynchronizationProtocolCoordinator: Download remote levels " + levelsPoolKey);
        // The result list is reused across runs, and NotifyLevelsSynchronized passes this same
        // instance, so a listener holding on to it sees it emptied here.
        downloadedLevels.Clear();
        if (directoryExisted)
            remoteLevelsInterface.DownloadRemoteLevelsInfo();
        else
            remoteLevelsInterface.DownloadAllGameLevels();
    }

    private void RemoteGameLevelsDownloaded(List<LevelData> gameLevels)
    {
        downloadedLevels.AddRange(gameLevels);
        NotifyLevelsSynchronized();
    }

    private void RemoteLevelsInfoDownloaded(List<DownloadableLevelInfo> remoteLevelsInfo)
    {
        CompareRemoteLevelsWithLocalLevels(remoteLevelsInfo);
    }

    private void CompareRemoteLevelsWithLocalLevels(List<DownloadableLevelInfo> remoteLevelsInfo)
    {
        foreach (DownloadableLevelInfo info in remoteLevelsInfo)
        {
            if (!levelsArchive.ContainsFile(info.identifier) || HasLevelBeenModifiedSinceDate(info.DownloadIdentifier(), info.modificationDate))
                DownloadLevelData(info.DownloadIdentifier());
        }
        
        // When nothing needed downloading, success is reported right away with the empty list.
        if (pendingDownloads <= 0)
            NotifyLevelsSynchronized();
    }
    
    private bool HasLevelBeenModifiedSinceDate(string downloadIdentifier, string date)
    {
        // Returns true only when both date strings parse and the local date is strictly earlier.
        // Equal dates, or any parse failure, give false, so an unparsable date never triggers a
        // re-download.
        string localLevelData = levelsArchive.Load(downloadIdentifier).informationData.modificationDate;
        DateTime result;
        DateTime localLevelDataResult;
        if (DateTime.TryParseExact(date, GameConstants.READABLE_DATE_FORMATS, null,
                                   System.Globalization.DateTimeStyles.None, out result) &&
            DateTime.TryParseExact(localLevelData, GameConstants.READABLE_DATE_FORMATS, null,
                                   System.Globalization.DateTimeStyles.None, out localLevelDataResult))
        {
            return localLevelDataResult < result;
        }
        else
            Debug.LogError("Date Parse failed!: " + date + "-----" + localLevelData);
        
        return false;
    }

    private void DownloadRemoteLevels(List<DownloadableLevelInfo> remoteLevelsInfo)
    {
        foreach (DownloadableLevelInfo info in remoteLevelsInfo)
        {
            DownloadLevelData(info.DownloadIdentifier());
        }
    }

    private void DownloadLevelData(string identifier)
    {
        // The counter is raised before the request, so the count already includes this download
        // when its completion arrives.
        pendingDownloads++;
        levelDownloader.Download(identifier);
    }

    private void LevelDataDownloaded(LevelData levelData)
    {
        levelsArchive.Save(levelData, levelData.identifier);
        downloadedLevels.Add(levelData);
        pendingDownloads--;

        if (pendingDownloads <= 0)
            NotifyLevelsSynchronized();
    }

    private void NotifyLevelsSynchronized()
    {
        if (OnLevelsSynchronizationTerminatedSuccesfully != null)
            OnLevelsSynchronizationTerminatedSuccesfully(downloadedLevels);
    }

    private void NotifyLevelsSynchFailed()
    {
        if (OnLevelsSynchronizationTerminatedUnsuccesfully != null)
            OnLevelsSynchronizationTerminatedUnsuccesfully();
    }
}
