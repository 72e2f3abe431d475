// Stand-in for the Heyzap ads SDK (an ad service): no ad network here, so no ad is ever available.
using System;

namespace Heyzap
{
    public static class HeyzapAds
    {
        public const int FLAG_NO_OPTIONS = 0;
        public static void Start(string publisherId, int flags) => Console.WriteLine($"Heyzap.Start {publisherId} flags={flags}");
    }

    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string state, string tag);
        static AdDisplayListener listener;
        public static void Fetch() => Console.WriteLine("Heyzap.Fetch incentivized");
        public static bool IsAvailable() => false;
        public static void Show() => Console.WriteLine("Heyzap.Show incentivized");
        public static void SetDisplayListener(AdDisplayListener l) => listener = l;
        public static void Notify(string state, string tag) => listener?.Invoke(state, tag);
    }
}
