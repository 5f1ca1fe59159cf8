// Stands in for the app store's purchase SDK: nothing is paid here, so it owns only what a test adds.
using System;
using System.Collections.Generic;

namespace Services
{
    public static class AppStore
    {
        static readonly List<string> owned = new List<string>();

        /// <summary>For tests: marks a product as bought.</summary>
        public static void AddOwned(string productId) { if (!owned.Contains(productId)) owned.Add(productId); }

        public static void Clear() => owned.Clear();

        /// <summary>Calls back once per owned product.</summary>
        public static void Restore(Action<string> onRestored)
        {
            foreach (var id in owned.ToArray()) onRestored(id);
        }
    }
}
