// Stand-in for the Appodeal ad SDK, which is not on these machines: the members that GameManager
// calls. It shows no ad; show prints which ad a device would show.
namespace AppodealAds.Unity.Api
{
    public class Appodeal
    {
        public const int INTERSTITIAL = 1, REWARDED_VIDEO = 2, BANNER_BOTTOM = 4;
        static int initialized;

        public static void setChildDirectedTreatment(bool value) { }
        public static void disableLocationPermissionCheck() { }
        public static void disableWriteExternalStoragePermissionCheck() { }
        public static void setRewardedVideoCallbacks(AppodealAds.Unity.Common.IRewardedVideoAdListener listener) { }

        public static void initialize(string appKey, int adTypes)
        {
            initialized = adTypes;
        }

        public static bool isLoaded(int adType)
        {
            return (initialized & adType) != 0;
        }

        public static void show(int adType)
        {
            System.Console.WriteLine("Appodeal shows " + (adType == INTERSTITIAL ? "an interstitial" : adType == REWARDED_VIDEO ? "a rewarded video" : "a bottom banner"));
        }
    }
}

namespace AppodealAds.Unity.Common
{
    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoLoaded();
        void onRewardedVideoFailedToLoad();
        void onRewardedVideoShown();
        void onRewardedVideoFinished(int amount, string name);
        void onRewardedVideoClosed(bool finished);
    }
}
