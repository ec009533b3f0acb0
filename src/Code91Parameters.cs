/*
 * Holds game-wide tuning values as mutable public static fields with built-in defaults, which
 * Code91ParametersInitializer overwrites after a successful server download.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class Code91Parameters {
    
    #region publics
    public static int INITIAL_CIRCUS_PRICE = 5;
    public static int PRICE_INCREMENT_PER_BALLOON_IN_CIRCUS = 1;
    public static int CURRENCY_GIVEN_PER_BALLOON_POPPED = 1;
    public static int EXPERIENCE_STEP_WHEN_SUCCESS = 10;
    public static int EXPERIENCE_STEP_WHEN_FAIL = 2;
    public static int RATE_US_POP_UP_START_IN_LEVEL = 5;

    
	public static int BOOSTING_VISIBILITY_PRICE = 2;
    public static int LEVEL_PROMOTION_DURATION_IN_HOURS = 24;

    public static int TICKETS_GIVEN_TO_OWNER_PER_VISITOR = 1;
    public static float CHANCE_OF_RECEIVING_BLUEPRINT_AFTER_PVP = 0.5f;
    
    public static int HARD_CURRENCY_GIVEN_BY_REWARDED_VIDEO = 1;
    public static int SOFT_CURRENCY_GIVEN_BY_REWARDED_VIDEO = 1;
    
    /// <summary>
    /// These patterns and the deal moments below have no initializer here, so they stay null until
    /// some code assigns them.
    /// </summary>
    public static AdsPattern FIRST_USE_ADS_PATTERN;
    public static AdsPattern INTERSTITIAL_ADS_PATTERN;
    
    public static string PRIMATE_SHOT_DOWNLOAD_PAGE = "http://game-download.example/";
    
    public static float CHANCE_DECREASE_STEP_WHEN_FAILING_FOR_ROULETTE = 0.1f;
    public static float MIN_ROULETTE_ALLOWED_CHANCE = 0.15f;

    public static float CURRENCY_GENERATED_OVER_TIME_SPEED = 0.15f;
    
    public static int PRICE_OF_SPEEDING_UP_CRAFTING = 3;
    public static int CRAFTING_DURATION_IN_MINUTES = 240;

    public static List<DateTime> LIMITED_TIME_DEALS_MOMENTS;
    #endregion
    
    /// <summary>
    /// Nested static dictionaries keyed by store product identifier. They start empty and are
    /// filled entry by entry from the downloaded product list, so a product never listed in any
    /// download has no key.
    /// </summary>
    public class MonetizationAmounts
    {
        public static Dictionary<string, int> AMOUNTS= new Dictionary<string, int>();
        public static Dictionary<string, int> BONUS_AMOUNTS= new Dictionary<string, int>();
        public static Dictionary<string, bool> INTERCURRENCY_ENABLED = new Dictionary<string, bool>();
        public static Dictionary<string, int> INTERCURRENCY_PRICE = new Dictionary<string, int>();
    }
}
