/*
 * Configures AdColony video ads from a JSON config and shows either a network video or a local
 * fallback ("house") ad. Unplaced ads are rate-limited by a timer. Init parses the JSON, passed in
 * or read from LocalAdParameters, and builds the placement-to-zone map. It also spawns and hides
 * the fallback ad object, calls AdColony.Configure, and then sets the initialized flag. The public
 * ShowVideoAd initializes on demand and delegates to the protected overload, which asks AdColony
 * whether the placement's zone has a video ready. When it does not, the fallback ad is activated
 * with its countdown reset.
 */
using UnityEngine;
using System.Collections.Generic;

public class AdsVideoManager : MonoBehaviour
{
	[System.Serializable]
	public class AdColonyParameters {
		public string AdColonyGameVersion = string.Empty;
		public string AdColonyGameId = string.Empty;
		public string[] AdColonyZoneIds;
	}

	public AdColonyParameters AdColonyAndroidParameters;
   

	public TextAsset LocalAdParameters;

	protected AdColonyParameters AdColonyCurrentParameters = new AdColonyParameters();

    public GameObject OfflineAdReference;
    /// <summary>
    /// Seconds, from the config's millisecond AdTimerQuitGame; minimum gap between attempts for
    /// placement -1.
    /// </summary>
    protected float AdTimerQuitGame;
    /// <summary>
    /// Seconds (config value / 1000), copied into the fallback ad's countdown as an int; e.g. 5500
    /// ms gives 5.5 s and a timer of 5.
    /// </summary>
    protected float HouseAdWaitTime;
    /// <summary>
    /// Unscaled-time moment after which the next placement -1 ad may be attempted.
    /// </summary>
    protected float AdTimerCurrentValue;

    /// <summary>
    /// Filled only by Init, mapping the config's placement number to an AdColony zone id; the
    /// protected ShowVideoAd reads it, so Init must have run first.
    /// </summary>
    protected Dictionary<int, string> placementZoneIds;   //where to find the specific ad for this game//
    
    protected GameObject OfflineAdObject;
    protected CountdownTimer OfflineAdTimer;
    
    public bool ShowingHouseAd
    {
        // False before Init and whenever no OfflineAdReference was set, since the instance then
        // never exists.
        get { return OfflineAdObject != null && OfflineAdObject.activeInHierarchy; }
    }

    void Start(){
    }

    private bool initialized;
    /// <summary>
    /// Runs once; later calls return at once, so a config passed after an earlier Init(null)
    /// fallback is ignored.
    /// </summary>
    public void Init( string json ) {
		if ( initialized ) {
			return;
		}
		// If no json is passed in, just load from local
		if ( json == null ) {
			Debug.LogError("failed to get server config, fall back to local");
			// Only null selects the local TextAsset; an empty string goes straight to the parser.
			json = LocalAdParameters.text;
		}

		//default is from inspector//
		AdColonyCurrentParameters.AdColonyGameId = AdColonyAndroidParameters.AdColonyGameId;
		AdColonyCurrentParameters.AdColonyGameVersion = AdColonyAndroidParameters.AdColonyGameVersion;
		AdColonyCurrentParameters.AdColonyZoneIds = AdColonyAndroidParameters.AdColonyZoneIds;
		
		// Keys HouseAdWaitTime, AdTimerQuitGame, AppID, Version and AdsParams are all read; a
		// missing one throws before initialized is set, so a later call tries again.
		Dictionary<string, object> dict = MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;
		foreach( string key in dict.Keys ) {
			Debug.Log ( key + dict [key].ToString () );
		}


        // Config times are milliseconds, e.g. 30000 becomes 30 seconds.
        HouseAdWaitTime = float.Parse(dict["HouseAdWaitTime"].ToString()) / 1000f;
        AdTimerQuitGame = float.Parse(dict["AdTimerQuitGame"].ToString()) / 1000f;

        AdColonyCurrentParameters.AdColonyGameId = dict["AppID"].ToString();
        AdColonyCurrentParameters.AdColonyGameVersion = dict["Version"].ToString();

        // The first unplaced ad cannot be attempted until AdTimerQuitGame seconds after Init.
        AdTimerCurrentValue = Time.unscaledTime + AdTimerQuitGame;


        if (OfflineAdReference != null)
        {
            OfflineAdObject = Instantiate(OfflineAdReference) as GameObject;

            OfflineAdTimer = OfflineAdObject.GetComponentInChildren<CountdownTimer>();
            OfflineAdTimer.Timer = (int)HouseAdWaitTime;

            OfflineAdObject.SetActive(false);
        }

        List<object> AdParams = dict["AdsParams"] as List<object>;
        placementZoneIds = new Dictionary<int, string>(AdParams.Count);
        AdColonyCurrentParameters.AdColonyZoneIds = new string[ AdParams.Count];

        for (int i = 0; i < AdParams.Count; i++)
        {
            Dictionary<string, object> param = AdParams[i] as Dictionary<string, object>;
            AdColonyCurrentParameters.AdColonyZoneIds[i] = param["zoneId"].ToString();

            // A duplicate placement number makes Dictionary.Add throw, aborting Init before
            // Configure.
            placementZoneIds.Add(int.Parse(param["placement"].ToString()), param["zoneId"].ToString());

        }
		AdColony.Configure(
			AdColonyCurrentParameters.AdColonyGameVersion,
			AdColonyCurrentParameters.AdColonyGameId,
			AdColonyCurrentParameters.AdColonyZoneIds);

		initialized = true;

	}

	protected void OnEnable() {
		AdColony.OnVideoFinished += OnVideoFinished;
		AdColony.OnVideoStarted += OnVideoStarted;
	}

	protected void OnDisable() {
		AdColony.OnVideoFinished -= OnVideoFinished;
		AdColony.OnVideoStarted -= OnVideoStarted;
	}

	/// <summary>
	/// Returns false except on the forced path, which passes through the overload's result.
	/// Placement -1 is attempted only when the timer is due, e.g. AdTimerQuitGame 60 allows one
	/// attempt per minute. Any other placement is attempted every call.
	/// </summary>
	public bool ShowVideoAd(bool forced, int placement = -1) {
        if(!initialized)
            Init(null);

        if (forced)
            return ShowVideoAd(placement);

        if (placement == -1)
        {
            if (AdTimerCurrentValue <= Time.unscaledTime)
            {
                // The timer moves forward before the attempt, so a failed attempt still starts a
                // fresh wait.
                AdTimerCurrentValue = Time.unscaledTime + AdTimerQuitGame;

                if (!ShowVideoAd(placement))
                {
                    ShowOfflineAd();
                    return false;
                }                               
            }
        }
        else
        {
            if (!ShowVideoAd(placement))
            {                                               
                ShowOfflineAd();
                return false;
            }
        }

        return false;
    }

    /// <summary>
    /// True when the video was shown or the placement has no zone; false only when a zone exists
    /// but AdColony has no video ready, which makes the caller show the fallback ad.
    /// </summary>
    protected bool ShowVideoAd(int placement = -1)
    {
        bool AdAvailable = false;
        string zoneId = string.Empty;

        if (placementZoneIds.ContainsKey(placement))
        {
            zoneId = placementZoneIds[placement];
            AdAvailable = AdColony.IsVideoAvailable(zoneId);

            if (AdAvailable)
                AdColony.ShowVideoAd(zoneId);
        }
        else
        {
            Debug.Log(" --- No ads for this placement --->" + placement);
            // Unknown placements count as available, so no fallback ad appears for them.
            AdAvailable = true;
        }

        Debug.Log("[ShowVideoAd] :: " + AdAvailable);
        
        return AdAvailable;
    }  

    protected void ShowOfflineAd()
    {
        if (OfflineAdObject == null)
            return;

        OfflineAdObject.SetActive(true);
        // The countdown restarts each time the fallback ad is shown.
        OfflineAdTimer.Reset();
    }

    protected void OnVideoStarted() {
		Debug.Log("[An AdColony video is starting to play.]");
	}

	protected void OnVideoFinished(bool ad_shown) {
		Debug.Log("[OnVideoFinished :: " + ad_shown + "]");
	}
   
}
