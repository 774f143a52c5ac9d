/*
 * Flags for the areas a log entry belongs to; each area has its own bit, and All sets all seven.
 */
using System;

namespace Facebook.Core.Logging
{
    [Flags]
    internal enum LogArea
    {
        Default = 1,
        Application = 2,
        Network = 4,
        BackgroundTasks = 8,
        Notifications = 16,
        OfflineRequests = 32,
        Sync = 64,
        All = Default | Application | Network | BackgroundTasks | Notifications | OfflineRequests | Sync
    }
}
