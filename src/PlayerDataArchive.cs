/*
 * Stores one PlayerData in a .dat file under the app's persistent data folder. Save turns the data
 * into JSON, encrypts it with EncodingSYDANO and the PlayerPrefsStrings key, then writes that
 * string with BinaryFormatter. Load reverses those steps. Init must create the folder before the
 * first Save, because File.Open does not create directories.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class PlayerDataArchive {

	string ARCHIVE_PATH_SUFFIX = "/Player/";
	string FILE_NAME = "PLAYER_DATA";

	public void Init() {
		if (!Directory.Exists(Application.persistentDataPath + ARCHIVE_PATH_SUFFIX)) {
			Directory.CreateDirectory(Application.persistentDataPath + ARCHIVE_PATH_SUFFIX);
		}
	}

	public void Save(PlayerData playerData) {
		BinaryFormatter bf = new BinaryFormatter();
		FileStream file = File.Open(FilePath(), FileMode.OpenOrCreate);
		
		string jsonPD = JsonUtility.ToJson(playerData);

		string encryptedPD = EncodingSYDANO.Encrypt(jsonPD, PlayerPrefsStrings.CriptoKey);

		bf.Serialize(file, encryptedPD);
		file.Close();
	}

	public PlayerData Load() {
		// When no file exists, the caller gets a fresh profile with an empty display name and
		// WEIGHT unlocked.
		PlayerData playerData = new PlayerData(string.Empty);

		if (File.Exists(FilePath())) {
			BinaryFormatter bf = new BinaryFormatter();
			bf.Binder = new StringOnlyBinder();
			using FileStream file = File.Open(FilePath(), FileMode.Open);
			
			// The cast holds because Save writes exactly one string object.
			string serializedEncryptedPD = (string)bf.Deserialize(file);

			string serializedPD = EncodingSYDANO.Decrypt(serializedEncryptedPD, PlayerPrefsStrings.CriptoKey);

			playerData = JsonUtility.FromJson<PlayerData>(serializedPD);
			file.Close();
		}
		return playerData;
	}

	public void Delete() {
		File.Delete(FilePath());
	}

	public bool ContainsFile() {
		bool containsFile = false;
		if (File.Exists(FilePath())) {
			containsFile = true;
		}
		return containsFile;
	}

	string FilePath() {
		// Example: persistentDataPath followed by "/Player/PLAYER_DATA.dat".
		return StoragePath() + FILE_NAME + ".dat";
	}

	string StoragePath() {
		return Application.persistentDataPath + ARCHIVE_PATH_SUFFIX;
	}

	// The archive only ever holds a single string, so any other type is rejected.
	class StringOnlyBinder : SerializationBinder {
		/// <summary>
		/// Throws for every type name it is asked to bind.
		/// </summary>
		public override Type BindToType(string assemblyName, string typeName) {
			throw new SerializationException("Unexpected type in player data: " + typeName);
		}
	}
}
