/*
 * Opens a GameBoost session and passes the ad config from its secure configs to the video ad
 * manager. It also records that ads should show. Start sets the static Instance and keeps the
 * object across scene loads. It then subscribes the config handler and requests notification
 * types; OnDisable ends the session.
 */
using UnityEngine;
using System.Collections.Generic;

using WildTangent.GameBoost;


public class GameBoostManager : MonoBehaviour
{
    public static GameBoostManager Instance;

    void Start()
    {
        Instance = this;

        DontDestroyOnLoad(gameObject);

        GameBoostPlugin.Instance.BeginSession(Application.persistentDataPath, "YOUR_GAMEBOOST_GAME_ID", "14-12-03-0005");

        //After this, simply subscribe to the event or you can 
        //handle response and errors in AsyncSetNotificationTypes response.
        
        GameBoostPlugin.Instance.CallbackHandler.SecureConfigsFoundEvent += SecureConfigsFoundHandler;
        GameBoostPlugin.Instance.AsyncSetNotificationTypes(new string[] { "abandonment", "general", "sales" });
    }


    private void SecureConfigsFoundHandler(bool fromNetwork, Dictionary<string, string> values)
    {
        foreach (KeyValuePair<string, string> pair in values)
        {
            Debug.LogFormat("Recieved config {0} with value: \n{1}", pair.Key, pair.Value);
        }

        string adConfigKey = "sc-NewAdConfig";

        // Init ignores this config if it already ran, e.g. after ShowVideoAd fell back to the
        // local file.
        if (values.ContainsKey(adConfigKey))
        {
            string adConfig = values[adConfigKey];
            AdManager.Instance.AdsVideoObject.Init(adConfig);
            PlayerPrefs.SetInt("show_ads2", 1);
            PlayerPrefs.Save();
        }
    }

    void OnDisable()
    {
        GameBoostPlugin.Instance.EndSession();
    }
}
