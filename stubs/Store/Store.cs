// Stand-in for the app store's in-app purchases: there is no store here, so every purchase answers "not paid"
// on a later frame. Only a test may set testPaysPurchases to make purchases paid.
using System;
using UnityEngine;

public class AppStore
{
  public static bool testPaysPurchases;

  static AppStore() { EngineLoop.OnReset += () => testPaysPurchases = false; }

  public void Purchase(string productId, Action<bool> onResult)
  {
    bool paid = testPaysPurchases;
    Debug.Log("Store stand-in: purchase of " + productId + (paid ? " paid (test)" : " not paid"));
    EngineLoop.Post(() => onResult(paid), 0.1f);
  }
}
