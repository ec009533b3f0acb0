/*
 * Loads localized strings from an XML text resource: every lookup reloads the file and refills the
 * shared strings table from the element named for the language, keyed by each child's name
 * attribute. Awake saves the system language to player prefs when none is saved yet.
 */
using System;
using System.Collections;
using System.Xml;
using UnityEngine;

[Serializable]
public class MultiLanguageSupport : MonoBehaviour
{
    public Hashtable strings;

    public virtual void Awake()
    {
	string savedLanguage = PlayerPrefs.GetString("language", String.Empty);
	if (savedLanguage == System.String.Empty)
	    { SaveLanguage(Application.systemLanguage.ToString()); }
    }
    public virtual void SaveLanguage(string newLang)
    {
	PlayerPrefs.SetString("language", newLang);
    }
    public virtual string GetString(string name, string path, string language)
    {
	SetLanguage(path, language);
	// A missing key, or a missing language that left the table empty, logs and yields an empty
	// string.
	if (!strings.ContainsKey(name))
	    {
		Debug.Log("The specified string does not exist: " + name);
		return String.Empty;
	    }
	string text = strings[name] as string;
	// Turns literal backslash-n sequences from the XML into real line breaks.
	return text.Replace("\\n", "\n");
    }
    public virtual void SetLanguage(string path, string language)
    {
	XmlDocument document = new XmlDocument();
	document.XmlResolver = null;
	TextAsset asset = (TextAsset)Resources.Load(path);
	document.LoadXml(asset.text);
	strings = new Hashtable();
	XmlElement languageElement = document.DocumentElement[language];
	if (languageElement != null)
	    {
		foreach (XmlElement entry in languageElement)
		    {
			// Hashtable.Add throws if two entries share a name attribute.
			strings.Add(entry.GetAttribute("name"), entry.InnerText);
		    }
	    }
	else
	    { Debug.LogError("The specified language does not exist: " + language); }
    }
    public virtual Hashtable GetStringHash(string path, string language)
    {
	SetLanguage(path, language);
	return strings;
    }
    public virtual void Main()
    { }
}
