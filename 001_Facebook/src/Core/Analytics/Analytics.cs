/*
 * Forwards named events with string properties to the one registered IAnalyticsService; while none
 * is registered, or after null is registered, every event is dropped silently. Registering again
 * replaces the previous service.
 */
using System.Collections.Generic;

namespace Facebook.Core.Analytics
{
    /// <summary>
    /// Tracks the app's events through the registered service; nothing is tracked before one is
    /// registered.
    /// </summary>
    internal static class Analytics
    {
        private static IAnalyticsService service;

        public static void RegisterService(IAnalyticsService analyticsService)
        {
            service = analyticsService;
        }

        public static void BackgroundTaskStarted(string taskName)
        {
            TrackEvent("BackgroundTaskStarted", new Dictionary<string, string> { { "Name", taskName } });
        }

        public static void MostRecentFeedReturnedZeroItems()
        {
            // This event carries no properties; null is passed through to the service.
            TrackEvent("MostRecentFeedReturnedZeroItems", null);
        }

        public static void MostRecentFeedFbApiError(string message)
        {
            TrackEvent("MostRecentFeedFbApiError", new Dictionary<string, string> { { "Message", message } });
        }

        private static void TrackEvent(string eventName, IDictionary<string, string> properties)
        {
            if (service != null)
            {
                // The returned task is not awaited, so callers do not wait for tracking.
                service.TrackEvent(eventName, properties);
            }
        }
    }
}
