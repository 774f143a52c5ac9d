/*
 * Sends telemetry through one TelemetryClient that a subclass builds asynchronously. Every
 * tracking call first awaits Client(). On the first call, Client() starts the subclass's
 * InitializeClient and stores the task; later calls get that same task. Initialize therefore only
 * starts that work early and is not required before tracking. ConfigureAwait(false) lets the
 * tracking continue on any thread.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Facebook.Core.Analytics;
using Microsoft.ApplicationInsights;

namespace Facebook.Client.Core.Analytics
{
    /// <summary>
    /// Tracks through the telemetry client that the subclass gives, made once on first use.
    /// </summary>
    internal abstract class AnalyticsServiceBase : IAnalyticsService
    {
        private Task<TelemetryClient> client;

        public Task Initialize()
        {
            return this.Client();
        }

        public async Task TrackEvent(string eventName, IDictionary<string, string> properties = null, IDictionary<string, double> metrics = null)
        {
            (await this.Client().ConfigureAwait(false)).TrackEvent(eventName, properties, metrics);
        }

        public async Task TrackException(Exception exception, IDictionary<string, string> properties = null, IDictionary<string, double> metrics = null)
        {
            (await this.Client().ConfigureAwait(false)).TrackException(exception, properties, metrics);
        }

        public async Task TrackMetric(string metricName, double metricValue)
        {
            (await this.Client().ConfigureAwait(false)).GetMetric(metricName).TrackValue(metricValue);
        }

        public async Task TrackPageView(string pageName)
        {
            (await this.Client().ConfigureAwait(false)).TrackPageView(pageName);
        }

        public async Task TrackTrace(string traceMessage, IDictionary<string, string> properties = null)
        {
            (await this.Client().ConfigureAwait(false)).TrackTrace(traceMessage, properties);
        }

        public async Task Flush()
        {
            (await this.Client().ConfigureAwait(false)).Flush();
        }

        /// <summary>
        /// Called through Client() whenever no task is stored yet; every tracking call keeps and
        /// awaits the task it returns.
        /// </summary>
        protected abstract Task<TelemetryClient> InitializeClient();

        private Task<TelemetryClient> Client()
        {
            // The task is kept whatever its outcome, so a faulted initialization makes every later
            // await rethrow that failure.
            return this.client ?? (this.client = this.InitializeClient());
        }
    }
}
