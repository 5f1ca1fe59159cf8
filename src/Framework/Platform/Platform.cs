using System.Collections.Generic;
using System.Globalization;
using Services;
using UnityEngine;

namespace QuaroRio.Platform
{
    /// <summary>Ads through the ad network; once disabled ("noads" in Storage) none are shown.</summary>
    public static class Ad
    {
        public enum Type { INTERSTITIAL, RECTANGLE }

        public static void Fetch(Type type)
        {
            if (!IsDisabled()) AdNetwork.Load(type.ToString());
        }

        /// <summary>A run starts: the rectangle leaves the screen.</summary>
        public static void OnGame()
        {
            Hide(Type.RECTANGLE);
        }

        public static void Hide(Type type)
        {
            AdNetwork.Hide(type.ToString());
        }

        public static void Disable()
        {
            Storage.SetBool("noads", true);
            Storage.Save();
            Hide(Type.INTERSTITIAL);
            Hide(Type.RECTANGLE);
        }

        public static bool IsDisabled()
        {
            return Storage.GetBool("noads");
        }

        /// <summary>
        /// The interstitial at the end of a run: onState(shown) as it starts, then onClose(shown)
        /// once it is over; shown is false when ads are off or none was ready.
        /// </summary>
        public static void OnFinish(System.Action<bool> onClose, System.Action<bool> onState)
        {
            var shown = !IsDisabled() && AdNetwork.Show(Type.INTERSTITIAL.ToString());
            onState?.Invoke(shown);
            onClose?.Invoke(shown);
            Fetch(Type.INTERSTITIAL);
        }
    }

    public enum FireEvent { TUTORIAL_BEGIN }

    public enum CountType { OS_BOOST, OS_LOSE }

    /// <summary>Analytics events; each carries the controller's session, play time, progress, currency and screen.</summary>
    public static class Tracker
    {
        public static class Events
        {
            public static void Send(FireEvent fireEvent, string value)
            {
                var parameters = Values();
                parameters["value"] = value;
                Analytics.LogEvent(fireEvent.ToString().ToLowerInvariant(), parameters);
            }
        }

        public static class StatusChange
        {
            public static void Send()
            {
                Analytics.LogEvent("status_change", Values());
            }
        }

        internal static Dictionary<string, object> Values()
        {
            var parameters = new Dictionary<string, object>();
            var controller = Controllers.Controller.instance;
            if (!controller) return parameters;
            parameters["session_count"] = controller.GetSessionCount();
            parameters["play_time"] = controller.GetPlayTime();
            parameters["level_progress"] = controller.GetLevelProgress();
            parameters["begin_currency"] = controller.GetBeginCurrency();
            parameters["currency"] = controller.GetCurrency();
            parameters["screen_name"] = controller.GetScreenName();
            return parameters;
        }
    }

    /// <summary>Counts each kind of moment (kept in Storage) and sends it with the count.</summary>
    public static class TrackCounter
    {
        public static void OnCounter(CountType type)
        {
            var key = "track.counter." + type;
            var count = Storage.GetInt(key) + 1;
            Storage.SetInt(key, count);
            Storage.Save();
            var parameters = Tracker.Values();
            parameters["count"] = count;
            Analytics.LogEvent(type.ToString().ToLowerInvariant(), parameters);
        }
    }

    public static class Internet
    {
        public enum Type { NONE, WIFI }

        public static Type Status()
        {
            switch (UnityEngine.Application.internetReachability)
            {
                case NetworkReachability.NotReachable: return Type.NONE;
                default: return Type.WIFI;
            }
        }
    }

    public static class Purchases
    {
        /// <summary>The store's owned products, each handed to controller.OnPurchaseRestore.</summary>
        public static void Restore(Controllers.Controller controller)
        {
            AppStore.Restore(id => controller.OnPurchaseRestore(id));
        }
    }
}

namespace QuaroRio.Platform.Firebase
{
    /// <summary>Remote-config values; the default when the server has none (or it does not parse).</summary>
    public static class Parameters
    {
        public static string GetString(string key, string value = "")
        {
            return RemoteConfig.GetValue(key) ?? value;
        }

        public static int GetInt(string key, int value = 0)
        {
            var s = RemoteConfig.GetValue(key);
            if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i)) return i;
            if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var f)) return (int)f;
            return value;
        }

        public static float GetFloat(string key, float value = 0)
        {
            var s = RemoteConfig.GetValue(key);
            return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : value;
        }
    }
}
