/*
 * Keeps LevelData in files under the application's persistent data folder, in a Levels subfolder,
 * with one .dat file per identifier. Save turns the data into JSON, encrypts it with
 * EncodingSYDANO and PlayerPrefsStrings.CriptoKey, and writes the resulting string with
 * BinaryFormatter. Load reads it back through a binder that refuses any named type, then decrypts
 * and parses it. Init creates the folder and sets the name filter that StoredIdentifiers and
 * FormatArchive rely on.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public class LevelsArchive
{
	private string ARCHIVE_PATH_SUFFIX = "/Levels/";
	private string LEVEL_NAME_SUFFIX = string.Empty;

	/// <summary>
	/// Any lookup of a type by name throws, so deserialization succeeds only when the stream holds
	/// nothing the formatter must resolve through the binder, such as the plain string Save writes.
	/// </summary>
	private sealed class NoTypesBinder : SerializationBinder
	{
		public override System.Type BindToType (string assemblyName, string typeName)
		{
			throw new SerializationException ("Unexpected type in level archive: " + typeName);
		}
	}

	/// <summary>
	/// directoryExisted is false only when this call had to create the folder.
	/// </summary>
	public void Init (string levelNameSuffix, out bool directoryExisted)
	{
		LEVEL_NAME_SUFFIX = levelNameSuffix;

		if (!Directory.Exists (Application.persistentDataPath + ARCHIVE_PATH_SUFFIX)) {
			Directory.CreateDirectory (Application.persistentDataPath + ARCHIVE_PATH_SUFFIX);
			directoryExisted = false;
		} else {
			directoryExisted = true;
		}
	}

	public void Save (LevelData levelData, string fileIdentifier)
	{
		BinaryFormatter bf = new BinaryFormatter ();
		FileStream file = File.Open (FilePathForIdentifier (fileIdentifier), FileMode.OpenOrCreate);

		string json = JsonUtility.ToJson (levelData);
		string encryptedJson = EncodingSYDANO.Encrypt (json, PlayerPrefsStrings.CriptoKey);

		bf.Serialize (file, encryptedJson);

		file.Close ();
	}

	/// <summary>
	/// Returns null when the file is missing. Content that is not a single string fails in the
	/// binder or in the cast.
	/// </summary>
	public LevelData Load (string fileIdentifier)
	{
		LevelData levelData = null;

		if (File.Exists (FilePathForIdentifier (fileIdentifier))) {
			BinaryFormatter bf = new BinaryFormatter ();
			bf.Binder = new NoTypesBinder ();
			using FileStream file = File.Open (FilePathForIdentifier (fileIdentifier), FileMode.Open);

			string encryptedJson = (string)bf.Deserialize (file);
			string json = EncodingSYDANO.Decrypt (encryptedJson, PlayerPrefsStrings.CriptoKey);

			levelData = JsonUtility.FromJson<LevelData> (json);

			file.Close ();
		}

		return levelData;
	}

	public void Delete (string fileIdentifier)
	{
		File.Delete (FilePathForIdentifier (fileIdentifier));
	}

	public bool ContainsFile (string fileIdentifier)
	{
		bool contains = false;

		if (File.Exists (FilePathForIdentifier (fileIdentifier))) {
			contains = true;
		}

		return contains;
	}

	public string[] StoredIdentifiers ()
	{
		string[] fileIdentifiers = Directory.GetFiles (StoragePath ());

		List<string> identifiers = new List<string> ();
		int count = 0;

		foreach (string identifier in fileIdentifiers) {
			// Each path is cut at its last slash and then at the first dot, so a path ending in
			// Levels/level1.dat gives level1.
			string[] splitedByLastSlashIdentifier = identifier.Split ('/');
			string[] removedFileFormatIdentifier = splitedByLastSlashIdentifier [splitedByLastSlashIdentifier.Length - 1].Split ('.');
			string storedIdentifier = removedFileFormatIdentifier [0];

			if (!storedIdentifier.Contains (LEVEL_NAME_SUFFIX)) {
				continue;
			}

			identifiers.Add (storedIdentifier);
		}

		return identifiers.ToArray ();
	}

	private string FilePathForIdentifier (string fileIdentifier)
	{
		// For identifier abc this gives the storage path followed by abc.dat.
		return StoragePath () + fileIdentifier + ".dat";
	}

	private string StoragePath ()
	{
		return Application.persistentDataPath + ARCHIVE_PATH_SUFFIX;
	}

	public void FormatArchive ()
	{
		// Only files whose names pass the suffix filter in StoredIdentifiers are deleted.
		string[] storedFiles = StoredIdentifiers ();

		for (int i = 0; i < storedFiles.Length; i ++) {
			Delete (storedFiles [i]);
		}
	}
}
