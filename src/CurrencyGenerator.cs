using System;
using UnityEngine;

/// <summary>
/// An own circus's ticket machine: while generation is enabled and the circus is online it fills with tickets over time,
/// Code91Parameters.CURRENCY_GENERATED_OVER_TIME_SPEED tickets a minute, up to its capacity. What it holds is kept in PlayerPrefs under its ID
/// </summary>
public class CurrencyGenerator : MonoBehaviour {

    [ReadOnly] public string ID;
    [ReadOnly] public int index;
    public bool isCurrencyGenerationEnabled;
    public bool isLevelOnline;

    public int capacity = 50;
    [ReadOnly] public int stored;

    private DateTime generatingSince;

    void Start () {
        stored = PlayerPrefs.GetInt(ID, 0);
        // The saved start time is read back so time passed while the game was closed still counts;
        // without a saved value it starts now.
        generatingSince = new DateTime(long.Parse(PlayerPrefs.GetString(ID + "_since", DateTime.UtcNow.Ticks.ToString())), DateTimeKind.Utc);
    }

    void Update () {
        if (!isCurrencyGenerationEnabled || !isLevelOnline || stored >= capacity) {
            // While paused, offline or full, the clock is held at now, so that time is never paid
            // out later as tickets.
            generatingSince = DateTime.UtcNow;
            return;
        }

        // The cast truncates: at 1 a minute, 0.9 minutes gives 0, and nothing is stored or saved
        // until a whole ticket is due.
        int generated = (int)((DateTime.UtcNow - generatingSince).TotalMinutes * Code91Parameters.CURRENCY_GENERATED_OVER_TIME_SPEED);

        if (generated > 0) {
            stored = Mathf.Min(capacity, stored + generated);
            generatingSince = generatingSince.AddMinutes(generated / Code91Parameters.CURRENCY_GENERATED_OVER_TIME_SPEED);
            Save();
        }
    }

    private void Save () {
        PlayerPrefs.SetInt(ID, stored);
        PlayerPrefs.SetString(ID + "_since", generatingSince.Ticks.ToString());
    }

}
