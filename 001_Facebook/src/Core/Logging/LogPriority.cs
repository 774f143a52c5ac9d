using System;

namespace Facebook.Core.Logging
{
    [Flags]
    internal enum LogPriority
    {
        Debug = 1,
        Info = 2,
        Warning = 4,
        Error = 8,
        Critical = 16,
        All = Debug | Info | Warning | Error | Critical
    }
}
