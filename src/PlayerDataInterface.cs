/*
 * Connects the archive to the service layer. Construction creates the storage folder and at once
 * loads disk data into serviceLayer.playerData. Each local save writes the file, then raises
 * OnPlayerDataSavedLocally.
 */
using UnityEngine;

public class PlayerDataInterface {

	public delegate void PlayerDataSaved(PlayerData playerData);
	public PlayerDataSaved OnPlayerDataSavedLocally;
	public PlayerDataArchive playerDataArchive;

	private ServiceLayer serviceLayer;

	public PlayerDataInterface(ServiceLayer serviceLayer) {
		this.serviceLayer = serviceLayer;

		playerDataArchive = new PlayerDataArchive();
		playerDataArchive.Init();

		LoadPlayerDataFromDisk();
	}

	void LoadPlayerDataFromDisk() {
		serviceLayer.playerData = playerDataArchive.Load();
	}

	public void DeletePlayerDataLocally() {
		playerDataArchive.Delete();
	}

	public void SavePlayerDataLocally(PlayerData playerData) {
		playerDataArchive.Save(playerData);
		// The notification runs after the write, so listeners see data that is already on disk.
		NotifyPlayerDataSaved(playerData);
	}

	void NotifyPlayerDataSaved(PlayerData playerData) {
		if (OnPlayerDataSavedLocally != null) {
			OnPlayerDataSavedLocally(playerData);
		}
	}
}
