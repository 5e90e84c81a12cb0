// Stand-in for the Appodeal ad network's Unity API (namespace AppodealAds.Unity.Api): no network and
// no real ads. cache() makes an ad of the asked types ready; show() uses one up, prints a line and
// reports it shown and closed at once.
using System;
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Api
{
    public class Appodeal
    {
        const int INTERSTITIAL = 1;
        static int loaded;
        static IInterstitialAdListener interstitialListener;

        public static void disableLocationPermissionCheck()
        {
        }

        public static void initialize(string appKey, int adTypes)
        {
            loaded = 0;
        }

        public static void setLogging(bool logging)
        {
        }

        public static void setInterstitialCallbacks(IInterstitialAdListener listener)
        {
            interstitialListener = listener;
        }

        public static void setAutoCache(int adTypes, bool autoCache)
        {
        }

        public static void cache(int adTypes)
        {
            loaded |= adTypes;
            if ((adTypes & INTERSTITIAL) != 0)
            {
                interstitialListener?.onInterstitialLoaded();
            }
        }

        public static bool isLoaded(int adTypes)
        {
            return (loaded & adTypes) != 0;
        }

        public static bool show(int adTypes)
        {
            if (!isLoaded(adTypes))
            {
                return false;
            }
            loaded &= ~adTypes;
            Console.WriteLine("interstitial ad shown");
            interstitialListener?.onInterstitialShown();
            interstitialListener?.onInterstitialClosed();
            return true;
        }
    }
}
