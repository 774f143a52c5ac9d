/*
 * Routes log calls to the one registered FacebookLogger; before any is registered, lines go
 * unfiltered to the Debug output and Flush completes at once. Registering again replaces the
 * logger.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Facebook.Core.Logging
{
    /// <summary>
    /// Writes to the registered logger, or to the Debug output while none is registered.
    /// </summary>
    internal static class Log
    {
        private static FacebookLogger logger;

        public static void RegisterLogger(FacebookLogger facebookLogger)
        {
            logger = facebookLogger;
        }

        public static void Write(LogPriority priority, LogArea area, string message)
        {
            if (logger != null)
            {
                logger.Write(priority, area, message);
            }
            else
            {
                Debug.WriteLine("{0} {1}: {2}", priority, area, message);
            }
        }

        public static void Verbose(string funcLine, string message)
        {
            Write(LogPriority.Debug, LogArea.Default, funcLine + " " + message);
        }

        /// <summary>
        /// The caller's file, line and member, for a log line.
        /// </summary>
        public static string FuncLine([CallerFilePath] string file = "", [CallerLineNumber] int line = 0, [CallerMemberName] string member = "")
        {
            return $"{Path.GetFileName(file)}:{line} {member}";
        }

        public static void HandledException(LogArea area, Exception exception, string message = null, string method = null)
        {
            // Logged at Error priority as method, message and the exception's text, separated by
            // spaces; a null method or message leaves an empty slot.
            Write(LogPriority.Error, area, $"{method} {message} {exception}");
        }

        public static Task Flush()
        {
            return logger != null ? logger.Flush() : Task.CompletedTask;
        }
    }
}
