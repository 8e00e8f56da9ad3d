// Stand-in for the ad network SDK (no ads here): it plays every ad to the end, printing one line for each.
using System;

namespace Ads
{
    public static class AdNetwork
    {
        public static void ShowRewarded(string placement, Action<bool> onFinished)
        {
            Console.WriteLine("[ad] rewarded " + placement);
            onFinished?.Invoke(true);
        }

        public static void ShowInterstitial(string placement, Action<bool> onFinished)
        {
            Console.WriteLine("[ad] interstitial " + placement);
            onFinished?.Invoke(true);
        }
    }
}
