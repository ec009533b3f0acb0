/*
 * One identifier string serves two roles: for uploads it holds the upload URL, and for downloads
 * it holds the download identifier, kept alongside a modification date string.
 */
using UnityEngine;


public class RemoteLevelInfo {
	public string identifier = string.Empty; 
}

public class UploadableLevelInfo : RemoteLevelInfo {
    public UploadableLevelInfo(string uploadURL) {
		identifier = uploadURL;
    }

    public string UploadURL() {
        return identifier;
    }
}

public class DownloadableLevelInfo : RemoteLevelInfo {
	public string modificationDate = string.Empty;

    public DownloadableLevelInfo(string downloadIdentifier, string modificationDate) {
        identifier = downloadIdentifier;
        this.modificationDate = modificationDate;
    }

    public string DownloadIdentifier() {
        return identifier;
    }
}
