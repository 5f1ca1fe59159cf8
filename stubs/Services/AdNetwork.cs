// Stands in for the ad network SDK: it has no ads, so nothing is ever shown.
using System;

namespace Services
{
    public static class AdNetwork
    {
        public static void Load(string placement) { }

        /// <summary>Returns false at once: no ad was shown.</summary>
        public static bool Show(string placement)
        {
            Console.Error.WriteLine("[AdNetwork] no ad to show for " + placement);
            return false;
        }

        public static void Hide(string placement) { }
    }
}
