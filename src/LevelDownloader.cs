/*
 * Downloads single levels of one pool from the backend, one at a time. Download starts a request
 * when idle and otherwise queues the identifier. Each response, whether it succeeded or not,
 * clears the busy flag and pulls the next queued identifier in first-in, first-out order. Parsed
 * levels are passed on through OnRemoteLevelDataDownloaded, while failed requests are only logged
 * and produce no callback.
 */
using UnityEngine;
using System.Collections.Generic; 
using GameSparks.Api.Requests;
using GameSparks.Core;
using GameSparks.Api.Responses;
using System.Text;

public class LevelDownloader {

    public delegate void RemoteLevelDataDownloaded(LevelData levelData);
    public RemoteLevelDataDownloaded OnRemoteLevelDataDownloaded;

    private bool isDownloading = false;
    private string levelPoolKey = string.Empty;

    public LevelDownloader(string levelPoolKey)
    {
        this.levelPoolKey = levelPoolKey;
    }

    private List<string> pendingDownloadsURL = new List<string>();

    public void Download(string identifier)
    {
        if (!isDownloading)
            FireDownloadRequest(identifier);
        else
            pendingDownloadsURL.Add(identifier);
    }

    private void FireDownloadRequest(string identifier)
    {
        isDownloading = true;

        // The event key is the pool key plus a fixed suffix, and the level identifier is sent as
        // the ID attribute.
        new LogEventRequest().SetEventKey(levelPoolKey + "_LEVEL_DOWNLOAD").SetEventAttribute("ID", identifier).Send((response) => {
            try
            {
                if (!response.HasErrors)
                {
                    string JSONLevel = response.ScriptData.GetString("Level");
                    LevelData levelData = ParseJSONToLevelData(JSONLevel);
                    NotifyDownloadedLevelData(levelData);
                }
                else
                {
                    Debug.Log("Error dowbloading level with identifier "+identifier);
                }
            }
            finally
            {
                // Running this in finally keeps the queue moving even when parsing or a listener
                // throws.
                isDownloading = false;
                StartNextPendingDownload();
            }
        });
    }

    private LevelData ParseJSONToLevelData(string JSONLevel)
    {
        return JsonUtility.FromJson<LevelData>(JSONLevel);
    }

    private void NotifyDownloadedLevelData(LevelData levelData)
    {
        //Download achieved, notify to caller.
        if (OnRemoteLevelDataDownloaded != null)
            OnRemoteLevelDataDownloaded(levelData);
    }

    private void StartNextPendingDownload()
    {
        if (pendingDownloadsURL.Count > 0)
        {
            string identifier = pendingDownloadsURL[0];
            pendingDownloadsURL.RemoveAt(0);
            // Going through Download starts the request at once, because the busy flag was just
            // cleared.
            Download(identifier);
        }
    }

}
