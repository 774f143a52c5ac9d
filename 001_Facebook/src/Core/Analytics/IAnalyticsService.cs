/*
 * Declares an asynchronous analytics back end: every call returns a Task, and omitted property or
 * metric dictionaries arrive as null.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Facebook.Core.Analytics
{
    internal interface IAnalyticsService
    {
        Task Initialize();

        /// <summary>
        /// Analytics passes only the name and properties, leaving metrics null.
        /// </summary>
        Task TrackEvent(string eventName, IDictionary<string, string> properties = null, IDictionary<string, double> metrics = null);

        Task TrackException(Exception exception, IDictionary<string, string> properties = null, IDictionary<string, double> metrics = null);

        Task TrackMetric(string metricName, double metricValue);

        Task TrackPageView(string pageName);

        Task TrackTrace(string traceMessage, IDictionary<string, string> properties = null);

        Task Flush();
    }
}
