/*
 * Holds the experience and price needed to unlock each own-circus slot, with one entry per
 * position child. The editor autofill builds the list by stepping both values by fixed jumps.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OwnCircusProgressionRestrictions : MonoBehaviour {

    public Transform circusPositionsParent;

    [Header("Autofill")]
    public float experienceJump;
    public float priceJump;

    [Header("Level Unlocking Values")]
    public List<LevelUnlocking> levelUnlocking = new List<LevelUnlocking>();

    void Start () {

    }

    public void FillLevelUnlockinListWithEditorValues () {
        float experience    = 0f;
        float price         = 0f;
        this.levelUnlocking.Clear();

        foreach (Transform child in this.circusPositionsParent) {
            LevelUnlocking lc   = new LevelUnlocking();
            // Values are stored before the jumps are added, so the first slot costs 0 and needs 0
            // experience. The float is truncated when cast to int; with experienceJump 2.5 the
            // experience values are 0, 2, 5, 7.
            lc.experience       = (int)experience;
            lc.price            = (int)price;
            experience          += this.experienceJump;
            price               += this.priceJump;
            // Autofill always sets candy as the currency, whatever the entry had before.
            lc.typeOfCurrency   = Currency.NAME.CANDY;
            this.levelUnlocking.Add(lc);
        }

    }

    [Serializable]
    public class LevelUnlocking {

        public int experience;
        public int price;
        public Currency.NAME typeOfCurrency = Currency.NAME.CANDY;

    }

}
