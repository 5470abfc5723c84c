using UnityEngine;

/// <summary>
/// Holds whether ads show (kept in PlayerPrefs, on until they are removed), the banner and the
/// video and house ads.
/// </summary>
public class AdManager : MonoBehaviour
{
	const string AdsEnabledKey = "AdsEnabled";

	public AdsVideoManager AdsVideoObject;
	// No banner network is in the game, so the banner is an object of the scene.
	public GameObject Banner;

	protected static AdManager instance;
	public static AdManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<AdManager>();
			}

			return instance;
		}
	}

	public bool AdsEnabled
	{
		get { return PlayerPrefs.GetInt(AdsEnabledKey, 1) == 1; }
		set
		{
			PlayerPrefs.SetInt(AdsEnabledKey, value ? 1 : 0);
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// True while the house ad shows.
	/// </summary>
	public bool ShowingInterstitial
	{
		get { return AdsVideoObject != null && AdsVideoObject.ShowingHouseAd; }
	}

	public void ShowBannerAds()
	{
		if (Banner != null)
		{
			Banner.SetActive(AdsEnabled);
		}
	}

	public void RemoveAds()
	{
		AdsEnabled = false;
		ShowBannerAds();
	}
}
