using UnityEngine;

// Soccer game: keeps the best score (seconds lasted) of the current level, beside its "stars_<level>".
public class ScoreCounter : MonoBehaviour
{
    public C91Timer timer;

    public void SaveScore()
    {
        // One key per level: level "3" gives "score_3". With no level saved, it uses "1".
        string key = "score_" + PlayerPrefs.GetString(PlayerPrefsStrings.Level, "1");
        // The fraction is dropped, so 12.9 s saves 12. Only a higher score overwrites the stored
        // one.
        int score = (int)timer.seconds;

        if (score > PlayerPrefs.GetInt(key, 0))
            PlayerPrefs.SetInt(key, score);
    }
}
