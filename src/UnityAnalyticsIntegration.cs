/*
 * Sends game events to Unity Analytics. Start launches the SDK with the project id, and each
 * override fills one shared dictionary with that event's fields and posts it as a custom event.
 * Real-money purchases go through Transaction instead, with the parsed price and currency code.
 */
using UnityEngine;

using UnityEngine.Cloud.Analytics;
using System.Collections.Generic;

public class UnityAnalyticsIntegration : Analytics {
    
    /// <summary>
    /// Reused by every event; each method clears it first so no field from an earlier event is
    /// sent.
    /// </summary>
    Dictionary<string, object> info = new Dictionary<string, object>();

    // Use this for initialization
    void Start () {
        
        string unityProjectID = GlobalVariables.unityProjectID;
        UnityAnalytics.StartSDK (unityProjectID);   
    }

    public override void adsViewed(string type)
    {
        info.Clear();
        info["ads_type"] = type;
        UnityAnalytics.CustomEvent("ADSViewed", info);
    }

    public override void levelCompleted(int levelIndex, int stars, float time, int buttons, bool artefact, bool prize, int score)
    {
        info.Clear();
        // The level is sent as a name from Analytics.getLevelNameByIndex rather than as its index.
        info["level_id"] = Analytics.getLevelNameByIndex(levelIndex);
        info["stars"] = stars;
        // Time is floored to whole seconds, so 37.9 is sent as 37.
        info["time"] = Mathf.Floor(time);
        info["buttons"] = buttons;
        info["score"] = score;
        info["found_artefact"] = artefact;
        info["found_prize"] = prize;
        UnityAnalytics.CustomEvent("LevelCompeted", info);
    }

    public override void levelRestarted(int levelIndex, float time)
    {
        info.Clear();
        info["level_id"] = Analytics.getLevelNameByIndex(levelIndex);
        info["time"] = Mathf.Floor(time);
        UnityAnalytics.CustomEvent("LevelRestarted", info);
    }

    public override void leaveGameFromLevel(int levelIndex)
    {
        info.Clear();
        info["level_id"] = Analytics.getLevelNameByIndex(levelIndex);
        UnityAnalytics.CustomEvent("LeaveGameFromLevel", info);
    }

    public override void playerDied(int levelIndex, float time)
    {
        info.Clear();
        info["level_id"] = Analytics.getLevelNameByIndex(levelIndex);
        info["time"] = Mathf.Floor(time);
        UnityAnalytics.CustomEvent("PlayerDied", info);
    }

    public override void bonusUsed(string bonusType, int levelIndex, float time)
    {
        info.Clear();
        info["level_id"] = Analytics.getLevelNameByIndex(levelIndex);
        info["bonus_type"] = bonusType;
        info["time"] = Mathf.Floor(time);
        UnityAnalytics.CustomEvent("BonusUsed", info);
    }

    public override void outerProductBought(OuterProduct product, int count)
    {
        decimal price = (decimal) 0f;
        // A RawPrice that does not parse leaves price at 0, and the transaction is still sent.
        // Parsing follows the current culture's number format, and count is not passed on.
        decimal.TryParse(product.RawPrice, out price);
        UnityAnalytics.Transaction(product.ID, price, product.CurrencyCode);   
    }

    public override void productBought(Product product, int count)
    {
        info.Clear();
        info["product_id"] = product.ID;
        info["count"] = count;
        UnityAnalytics.CustomEvent("InnerProductBought", info);
    }

}
