/*
 * Every lookup goes through LanguageSupport. It caches the MultiLanguageSupport from
 * MainReferences, or creates one on a new GameObject if there is none.
 */
using UnityEngine;

// Texts come from MultiLanguageSupport, read from Resources/<LABELS_PATH>.xml in the saved (or system) language.
public static class LabelLocalizationManager
{
    public const string LABELS_PATH = "Localization";

    private static MultiLanguageSupport multiLanguageSupport;

    public static string GetLabel(string key)
    {
        // The language is read from PlayerPrefs on each call, so a newly saved language applies
        // from the next lookup on.
        return LanguageSupport().GetString(key, LABELS_PATH, PlayerPrefs.GetString("language", Application.systemLanguage.ToString()));
    }

    // Insertions replace {0}, {1}, ... in the label.
    public static string GetLabelWithInsertion(string key, params object[] insertions)
    {
        // Insertions beyond the label's placeholders are ignored, but a placeholder with no
        // matching insertion throws a FormatException.
        return string.Format(GetLabel(key), insertions);
    }

    public static string GetDialogLabel(string key)
    {
        return GetLabel(key);
    }

    private static MultiLanguageSupport LanguageSupport()
    {
        if (multiLanguageSupport == null)
            multiLanguageSupport = MainReferences.MultiLanguageSupport;
        if (multiLanguageSupport == null)
            multiLanguageSupport = new GameObject("MultiLanguageSupport").AddComponent<MultiLanguageSupport>();
        return multiLanguageSupport;
    }
}
