/*
 * Exposes the Android Unity Ads mediation client singleton through the common client interface.
 */
using GoogleMobileAds.Android.Mediation.UnityAds;
using GoogleMobileAds.Common.Mediation.UnityAds;

namespace GoogleMobileAds.Mediation
{
    public class UnityAdsClientFactory
    {
        public static IUnityAdsClient UnityAdsInstance()
        {
            return UnityAdsClient.Instance;
        }
    }
}
