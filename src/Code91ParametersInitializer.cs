/*
 * Fetches tuning values from the backend through a log event request and copies them into the
 * static fields of Code91Parameters. Init sends the request. On success, the response's script
 * data is read key by key, and the store product JSON is parsed into the monetization
 * dictionaries. Only after that is the connectivity monitor told that the download finished. On an
 * error response the code only logs, so the monitor is not notified and the defaults stay in
 * place.
 */
using UnityEngine;
using System.Text;
using GameSparks.Api.Requests;
using System.Collections.Generic;


public class Code91ParametersInitializer {

    public Code91ParametersInitializer(){}
    
    public void Init(ConnectivityMonitor monitor)
    {
        new LogEventRequest().SetEventKey("SYDANO_PARAMETERS_DOWNLOAD").Send((response) => {
            if(!response.HasErrors){
                Debug.Log("SYDANO Parameters download succeeded: "+response.JSONString);
                RetrieveAndSetParameters(response);
                // Notifying after the copy means the monitor and anything it triggers already see
                // the downloaded values.
                monitor.Code91ParametersDownloaded();
            }else{
                Debug.LogError("ConnectivityMonitor.c91ParametersDownloaded: false > " + response.JSONString);
            }
        });
    }

    /// <summary>
    /// A wrapper holding a products list, because JsonUtility can only parse JSON whose root is an
    /// object, so the payload must be an object with a products array.
    /// </summary>
    [System.Serializable]
    private class StoreProducts
    {
        public List<StoreProduct> products = new List<StoreProduct>();    
    }
    
    /// <summary>
    /// The fields are public so that JsonUtility can fill them.
    /// </summary>
    [System.Serializable]
    private class StoreProduct
    {
        public string storeSpecificId = string.Empty;
        public int amount = 0;
        public int bonusAmount = 0;
        public bool interCurrencyEnabled = false;
        public Currency.NAME interCurrencyType = Currency.NAME.CANDY;
        public int interCurrencyPrice = 0;
    }
    
    private void RetrieveAndSetParameters(GameSparks.Api.Responses.LogEventResponse response)
    {
        Code91Parameters.INITIAL_CIRCUS_PRICE = (int) response.ScriptData.GetInt("INITIAL_CIRCUS_PRICE");
        Code91Parameters.PRICE_INCREMENT_PER_BALLOON_IN_CIRCUS = (int) response.ScriptData.GetInt("PRICE_INCREMENT_PER_BALLOON_IN_CIRCUS");
        Code91Parameters.CURRENCY_GIVEN_PER_BALLOON_POPPED = (int) response.ScriptData.GetInt("CURRENCY_GIVEN_PER_BALLOON_POPPED");
        Code91Parameters.EXPERIENCE_STEP_WHEN_SUCCESS = (int) response.ScriptData.GetInt("EXPERIENCE_STEP_WHEN_SUCCESS");
        Code91Parameters.EXPERIENCE_STEP_WHEN_FAIL = (int) response.ScriptData.GetInt("EXPERIENCE_STEP_WHEN_FAIL");
        Code91Parameters.RATE_US_POP_UP_START_IN_LEVEL = (int) response.ScriptData.GetInt("RATE_US_POP_UP_START_IN_LEVEL");
        Code91Parameters.BOOSTING_VISIBILITY_PRICE = (int) response.ScriptData.GetInt("BOOSTING_VISIBILITY_PRICE");
        Code91Parameters.LEVEL_PROMOTION_DURATION_IN_HOURS = (int) response.ScriptData.GetInt("LEVEL_PROMOTION_DURATION_IN_HOURS");

        Code91Parameters.TICKETS_GIVEN_TO_OWNER_PER_VISITOR = (int) response.ScriptData.GetInt("TICKETS_GIVEN_TO_OWNER_PER_VISITOR");
        Code91Parameters.CHANCE_OF_RECEIVING_BLUEPRINT_AFTER_PVP = (int) response.ScriptData.GetInt("CHANCE_OF_RECEIVING_BLUEPRINT_AFTER_PVP");
        
        string jsonProducts = response.ScriptData.GetString("STORE_PRODUCTS");
        StoreProducts sp = JsonUtility.FromJson<StoreProducts>(jsonProducts);
        // Entries are written with the indexer, so a repeated storeSpecificId overwrites the
        // earlier entry, and ids from an earlier download that are not listed again keep their old
        // values.
        foreach(StoreProduct p in sp.products){
            Code91Parameters.MonetizationAmounts.AMOUNTS[p.storeSpecificId] = p.amount;
            Code91Parameters.MonetizationAmounts.BONUS_AMOUNTS[p.storeSpecificId] = p.bonusAmount;
            Code91Parameters.MonetizationAmounts.INTERCURRENCY_ENABLED[p.storeSpecificId] = p.interCurrencyEnabled;
            Code91Parameters.MonetizationAmounts.INTERCURRENCY_PRICE[p.storeSpecificId] = p.interCurrencyPrice;
        }
    }
}
