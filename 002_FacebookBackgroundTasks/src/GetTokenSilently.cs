/*
 * Background task entry point that hands its whole run to a new WebAccountTokenTask, plus a helper
 * that formats a moment two days ahead as Unix epoch milliseconds.
 */
using System;

using Windows.ApplicationModel.Background;
using Windows.Storage;
using Windows.Storage.Streams;
using Windows.UI.Notifications;

using Facebook.Client.Core.Infrastructure;


#pragma warning disable 618
using Facebook.Client.Core;
using Facebook.Client.Services;
using Facebook.Core.Infrastructure;
using Facebook.Core.Logging;
using Facebook.Services.ApplicationServices.Interfaces;
using Facebook.Services.FBServices.Interfaces;
#pragma warning restore 618

namespace Facebook.BackgroundTasks
{
    public sealed partial class GetTokenSilently : IBackgroundTask
    {
        public void Run(IBackgroundTaskInstance taskInstance)
        {
            new WebAccountTokenTask().Run(taskInstance);
        }

        /// <summary>
        /// Takes local now plus two days and converts it to UTC so the DateTimeOffset carries a
        /// zero offset, then counts milliseconds since the Unix epoch; invariant culture keeps the
        /// digits free of locale formatting.
        /// </summary>
        public string ConvertDateTimeToUnitEpoch()
        {
            DateTime dt = DateTime.Now.Add(TimeSpan.FromDays(2));

            long milliseconds = ((DateTimeOffset)dt.ToUniversalTime()).ToUnixTimeMilliseconds();

            // A whole number of milliseconds, for example "1700172800000".
            return milliseconds.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
#pragma warning restore 0108
