/*
 * Sets up analytics for one background task: InitializeBackgroundAnalytics rejects a null, empty
 * or whitespace name, registers a service instance that holds the name, and then reports that the
 * task started. When asked for a client, the service builds a telemetry client whose context
 * carries a BackgroundTask property set to that name.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Facebook.Client.Core.Analytics;
using Facebook.Core.Analytics;
using Microsoft.ApplicationInsights;

namespace Facebook.BackgroundTasks.Infrastructure
{
    internal class BackgroundAnalyticsService : AnalyticsServiceBase
    {
        private readonly string taskName;

        private BackgroundAnalyticsService(string taskName)
        {
            this.taskName = taskName;
        }

        internal static void InitializeBackgroundAnalytics(string taskName)
        {
            if (string.IsNullOrWhiteSpace(taskName))
            {
                throw new ArgumentException("taskName cannot be null or empty", "taskName");
            }

            Analytics.RegisterService(new BackgroundAnalyticsService(taskName));
            Analytics.BackgroundTaskStarted(taskName);
        }

        protected override Task<TelemetryClient> InitializeClient()
        {
            var client = new TelemetryClient();
            client.Context.Properties.Add(new KeyValuePair<string, string>("BackgroundTask", taskName));
            // The client is built synchronously, so an already completed task meets the
            // asynchronous signature.
            return Task.FromResult(client);
        }
    }
}
