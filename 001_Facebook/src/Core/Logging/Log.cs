using System;
using System.Diagnostics;

namespace Facebook.Core.Logging
{
    internal static class Log
    {
        public static void HandledException(LogArea area, Exception exception, string message = null, string method = null)
        {
            Debug.WriteLine("{0} {1}: {2} {3}", area, method, message, exception);
        }
    }
}
