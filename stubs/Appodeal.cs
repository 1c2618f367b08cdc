// Stand-in for the Appodeal ad service (not rebuilt): an ad type is loaded once it has been
// initialized, and showing one prints which ad it shows.
using System;

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public const int INTERSTITIAL = 1;
        public const int BANNER_BOTTOM = 2;
        static int initialized;

        public static void disableLocationPermissionCheck() { }

        public static void initialize(string appKey, int adTypes) => initialized |= adTypes;

        public static bool isLoaded(int adTypes) => (initialized & adTypes) == adTypes;

        public static bool show(int adTypes)
        {
            if (!isLoaded(adTypes))
                return false;
            Console.WriteLine(adTypes == INTERSTITIAL ? "Ad: interstitial shown" : "Ad: bottom banner shown");
            return true;
        }
    }
}
