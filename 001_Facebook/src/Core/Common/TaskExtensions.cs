using System.Threading.Tasks;
using Facebook.Core.Logging;

namespace Facebook.Core.Common
{
    internal static class TaskExtensions
    {
        /// <summary>
        /// Lets the task run unawaited; a failure is logged with the reason it was left to run.
        /// </summary>
        public static void DontAwait(this Task task, string reason)
        {
            task.ContinueWith(t => Log.HandledException(LogArea.Default, t.Exception, reason, nameof(DontAwait)), TaskContinuationOptions.OnlyOnFaulted);
        }
    }
}
