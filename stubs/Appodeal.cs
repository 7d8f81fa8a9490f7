// Stands in for the Appodeal ad service: no ad is fetched or shown. After initialize with
// REWARDED_VIDEO a video counts as loaded, and showing it runs the listener's callbacks at once.
namespace AppodealAds.Unity.Common {
	public interface IRewardedVideoAdListener {
		void onRewardedVideoLoaded();
		void onRewardedVideoFailedToLoad();
		void onRewardedVideoShown();
		void onRewardedVideoFinished(int amount, string name);
		void onRewardedVideoClosed(bool finished);
	}
}

namespace AppodealAds.Unity.Api {
	using AppodealAds.Unity.Common;

	public static class Appodeal {
		public const int INTERSTITIAL = 1, BANNER = 2, REWARDED_VIDEO = 4, BANNER_BOTTOM = 8;
		static IRewardedVideoAdListener listener;
		static bool videoLoaded;

		public static void setRewardedVideoCallbacks(IRewardedVideoAdListener rewardedVideoListener) => listener = rewardedVideoListener;

		public static void initialize(string appKey, int adTypes) {
			videoLoaded = (adTypes & REWARDED_VIDEO) != 0;
			if (videoLoaded) {
				listener?.onRewardedVideoLoaded();
			}
		}

		/// <summary>True when a rewarded video was shown; a banner shows nothing.</summary>
		public static bool show(int adTypes) {
			if (adTypes != REWARDED_VIDEO || !videoLoaded || listener == null) {
				return false;
			}
			listener.onRewardedVideoShown();
			listener.onRewardedVideoFinished(1, "reward");
			listener.onRewardedVideoClosed(true);
			return true;
		}
	}
}
