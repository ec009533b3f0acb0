/*
 * Uploads a level to the remote pool in steps: a new level first gets an identifier created by the
 * server, then an upload URL is requested, then the uploader sends the level to that URL. Updates
 * skip the identifier step and reuse the level's own identifier. A single uploadingLevel slot
 * carries the level between steps, so a second call made before the upload URL arrives replaces
 * the first level.
 */
using UnityEngine;
using GameSparks.Api.Requests;

public class LevelUploadProtocol {
    
    public delegate void LevelUploadedSuccesfully(LevelData levelData);
    public LevelUploadedSuccesfully OnLevelUploadedSuccesfully;
    
    private RemoteLevelInterface remoteLevelInterface;

    private LevelUploader levelUploader;

    private LevelData uploadingLevel;
    private string levelsPoolKey = string.Empty;

    public void Init(string levelsPoolKey)
    {
        this.levelsPoolKey = levelsPoolKey;

        remoteLevelInterface = new RemoteLevelInterface(this.levelsPoolKey);
        levelUploader = new LevelUploader(this.levelsPoolKey);
        levelUploader.OnLevelDataUploaded += LevelDataUploaded;
        remoteLevelInterface.OnUploadableLevelInfoDownloaded += UploadableLevelInfoDownloaded;
    }

    public void UploadLevelData(LevelData levelData)
    {
        Debug.Log("Upload Protocol Coordinator: Request uploadable info for "+levelData.identifier);

        //Request ID
        new LogEventRequest().SetEventKey(levelsPoolKey + "_LEVEL_IDENTIFIER_CREATE").Send((response) => {
            if (!response.HasErrors)
            {
                string remoteIdentifier = response.ScriptData.GetString("RemoteIdentifier");
                Debug.Log("Newly created identifier " + remoteIdentifier);
                // The caller's LevelData object is changed in place to carry the new remote
                // identifier.
                levelData.identifier = remoteIdentifier;
                uploadingLevel = levelData;
                remoteLevelInterface.RequestUploadableLevelInfo(); 
            }
            else
            {
                // On failure only a log is written, and no delegate is called.
                Debug.Log("Error retriving identifier...");
            }
        });
    }

    public void UpdateLevelData(LevelData levelData)
    {
        uploadingLevel = levelData;
        remoteLevelInterface.RequestUploadableLevelInfo();
    }

    private void UploadableLevelInfoDownloaded(UploadableLevelInfo uploadLevelInfo)
    {
        levelUploader.Upload(uploadLevelInfo.UploadURL(), uploadingLevel);
    }

    private void LevelDataUploaded(LevelData levelData)
    {
        NotifyLevelUploadedSuccesfully(levelData);
        // Cleared after notifying, so the slot stays empty until the next upload or update call.
        uploadingLevel = null;
    }

    private void NotifyLevelUploadedSuccesfully(LevelData levelData)
    {
        if (OnLevelUploadedSuccesfully != null)
            OnLevelUploadedSuccesfully(levelData);
    }



}
