/*
 * Implements the analytics interface as a no-op: every method ignores its arguments and returns an
 * already-completed task, so callers can await initialization, tracking and flushing while nothing
 * is recorded or sent.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Facebook.Core.Analytics;

namespace Facebook.SocialIntegration
{
    internal class FakeAnalyticsService : IAnalyticsService
    {
        public Task Initialize()
        {
            return Task.CompletedTask;
        }

        public Task TrackEvent(string eventName, IDictionary<string, string> properties = null, IDictionary<string, double> metrics = null)
        {
            return Task.CompletedTask;
        }

        public Task TrackException(Exception exception, IDictionary<string, string> properties = null, IDictionary<string, double> metrics = null)
        {
            return Task.CompletedTask;
        }

        public Task TrackMetric(string metricName, double metricValue)
        {
            return Task.CompletedTask;
        }

        public Task TrackPageView(string pageName)
        {
            return Task.CompletedTask;
        }

        public Task TrackTrace(string traceMessage, IDictionary<string, string> properties = null)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// None of the other methods buffers anything, so there is never anything to flush, and the
        /// returned task finishes at once.
        /// </summary>
        public Task Flush()
        {
            return Task.CompletedTask;
        }
    }
}
