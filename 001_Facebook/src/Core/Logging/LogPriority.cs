using System;

namespace Facebook.Core.Logging
{
    /// <summary>
    /// A logger takes an entry when it takes all of the entry's flags; taking Debug takes Info too.
    /// </summary>
    [Flags]
    internal enum LogPriority
    {
        Info = 2,
        Debug = 1 | Info,
        Warning = 4,
        Error = 8,
        Critical = 16,
        All = Debug | Info | Warning | Error | Critical
    }
}
