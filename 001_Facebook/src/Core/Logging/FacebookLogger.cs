/*
 * Buffers log lines in memory and appends them to a file only when flushed. Write filters each
 * entry by priority and area, stamps it with local time and adds it to the buffer under a lock.
 * Flush takes every buffered line out under that same lock and appends it to <logFileName>.log,
 * creating the file if needed and keeping earlier contents. A version heading goes before the
 * first batch each instance flushes.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Facebook.Core.Helpers;
using Windows.Storage;

namespace Facebook.Core.Logging
{
    /// <summary>
    /// Keeps the entries of the areas and priorities it takes and writes them to
    /// &lt;logFileName&gt;.log in the local folder when flushed, under a heading with the app's version.
    /// </summary>
    internal class FacebookLogger
    {
        private readonly VersionNumberHelper versionNumberHelper;
        private readonly string logFileName;
        private readonly LogArea areas;
        private readonly List<string> buffer = new List<string>();
        private readonly SemaphoreSlim fileLock = new SemaphoreSlim(1, 1);
        private bool headingWritten;

        public FacebookLogger(VersionNumberHelper versionNumberHelper, string logFileName, LogArea areas, LogPriority priorities)
        {
            this.versionNumberHelper = versionNumberHelper;
            this.logFileName = logFileName;
            this.areas = areas;
            this.PrioritiesToLog = priorities;
        }

        public LogPriority PrioritiesToLog { get; set; }

        public void Write(LogPriority priority, LogArea area, string message)
        {
            // An entry passes only if all of its priority bits are taken, but any one of its area
            // bits is enough. Example: Debug is 3, so a logger taking just Info (2) drops it,
            // since 3 & 2 is 2, not 3.
            if ((this.PrioritiesToLog & priority) == priority && (this.areas & area) != 0)
            {
                lock (this.buffer)
                {
                    this.buffer.Add($"{DateTimeOffset.Now:yyyy-MM-dd HH:mm:ss.fff} {priority} {area}: {message}");
                }
            }
        }

        public async Task Flush()
        {
            // Serializes flushes so two batches cannot append at once and interleave.
            await this.fileLock.WaitAsync().ConfigureAwait(false);
            try
            {
                List<string> lines;
                lock (this.buffer)
                {
                    if (!this.headingWritten)
                    {
                        this.buffer.Insert(0, $"--- {this.logFileName} log, version {this.versionNumberHelper.AppVersion} ---");
                        this.headingWritten = true;
                    }

                    lines = new List<string>(this.buffer);
                    this.buffer.Clear();
                }

                StorageFile file = await ApplicationData.Current.LocalFolder.CreateFileAsync(this.logFileName + ".log", CreationCollisionOption.OpenIfExists).ConfigureAwait(false);
                await FileIO.AppendLinesAsync(file, lines).ConfigureAwait(false);
            }
            finally
            {
                this.fileLock.Release();
            }
        }
    }
}
