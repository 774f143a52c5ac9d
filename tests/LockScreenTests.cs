/*
 * Runs the lock screen background task through the host and reads back which image the system
 * store records. ServePhotos must be set up before the task runs: it starts a file server on
 * run.Data, points API_BASE_URI at it and writes a three-photo list whose sources point back at
 * that server. LockScreenAfterRun runs the task once and returns the text of the recorded image
 * file, or null when no image is recorded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ApiServer;
using Windows;
using Xunit;

namespace Facebook.Tests
{
    /// <summary>
    /// The lock screen task, with the photos' images served by the API stand-in.
    /// </summary>
    public class LockScreenTests
    {
        private const string Task = "Facebook.BackgroundTasks.LockScreenImageTask";

        private static async Task<string> LockScreenAfterRun(HostRun run)
        {
            await run.Host("run", Task);
            // TryGetValue leaves image null when the LockScreen entry has no Image key, which is
            // how SignedOutNothingIsSet sees that nothing was set.
            SystemStore.Read<Dictionary<string, string>>("LockScreen").TryGetValue("Image", out string image);
            return image == null ? null : File.ReadAllText(image);
        }

        private static FileApiServer ServePhotos(HostRun run)
        {
            FileApiServer server = new FileApiServer(run.Data);
            Uri api = server.Start();
            Environment.SetEnvironmentVariable("API_BASE_URI", api.ToString());
            Directory.CreateDirectory(Path.Combine(run.Data, "v2.2", "me"));
            File.WriteAllText(Path.Combine(run.Data, "v2.2", "me", "photos.json"), $"{{\"data\":[{{\"id\":\"p1\",\"source\":\"{api}1.jpg\"}},{{\"id\":\"p2\",\"source\":\"{api}2.jpg\"}},{{\"id\":\"p3\",\"source\":\"{api}3.jpg\"}}]}}");
            for (int i = 1; i <= 3; i++)
            {
                File.WriteAllText(Path.Combine(run.Data, i + ".jpg"), "image " + i);
            }

            return server;
        }

        [Fact]
        public async Task ThePhotosTakeTurnsOnTheLockScreen()
        {
            using (HostRun run = new HostRun())
            using (ServePhotos(run))
            {
                await run.Host("signin", "100", "Ann Lee", "tok1");

                // Four runs over three photos show that the order wraps: the fourth run goes back
                // to image 1.
                Assert.Equal("image 1", await LockScreenAfterRun(run));
                Assert.Equal("image 2", await LockScreenAfterRun(run));
                Assert.Equal("image 3", await LockScreenAfterRun(run));
                Assert.Equal("image 1", await LockScreenAfterRun(run));
            }
        }

        [Fact]
        public async Task SignedOutNothingIsSet()
        {
            using (HostRun run = new HostRun())
            using (ServePhotos(run))
            {
                Assert.Null(await LockScreenAfterRun(run));
                Assert.Equal(string.Empty, run.RequestsLog);
            }
        }
    }
}
