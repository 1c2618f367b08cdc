/*
 * Keeps one ad object alive across scenes and wraps the Appodeal API for it. Start claims the
 * static instance, sets up interstitial and bottom-banner ads, then shows the banner. Other
 * scripts reach ShowInterstitial and isInterstitialLoaded through Instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdvertismentScript : MonoBehaviour
{
    protected static AdvertismentScript _instance;

    public static AdvertismentScript Instance
    {
        get
        {
            return _instance;
        }
    }

    // Use this for initialization
    void Start ()
    {
        // The first instance to start becomes the shared one. A later copy destroys its own
        // object, but the rest of this Start still runs for it that frame, because Destroy is
        // deferred.
        if (_instance == null)
        {
            _instance = this;

            // ensure object persists throughout all scenes
            DontDestroyOnLoad(gameObject);
        }
        else if (_instance != this)
        {
            // self destruct on initialization if a copy has already been set
            Destroy(gameObject);
        }
        string appKey = "YOUR_APPODEAL_APP_KEY";
        AppodealAds.Unity.Api.Appodeal.disableLocationPermissionCheck();
        // The two ad-type flags are combined with bitwise OR, so a single initialize call covers
        // both.
        AppodealAds.Unity.Api.Appodeal.initialize(appKey, AppodealAds.Unity.Api.Appodeal.INTERSTITIAL | AppodealAds.Unity.Api.Appodeal.BANNER_BOTTOM);
        ShowBanner();
    }

    public void ShowInterstitial()
    {
        AppodealAds.Unity.Api.Appodeal.show(AppodealAds.Unity.Api.Appodeal.INTERSTITIAL);
    }

    public bool isInterstitialLoaded()
    {
        return AppodealAds.Unity.Api.Appodeal.isLoaded(AppodealAds.Unity.Api.Appodeal.INTERSTITIAL);
    }

    public bool ShowBanner()
    {
        return AppodealAds.Unity.Api.Appodeal.show(AppodealAds.Unity.Api.Appodeal.BANNER_BOTTOM);
    }
}
