using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Facebook.Data.Api;
using TaskHost;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Facebook.Tests
{
    /// <summary>
    /// A fresh machine for one test: its own app data folder and API data folder, and the host's
    /// commands run in process with their output captured.
    /// </summary>
    internal sealed class HostRun : IDisposable
    {
        public HostRun()
        {
            this.Folder = Path.Combine(Path.GetTempPath(), "fbtest-" + Guid.NewGuid().ToString("N"));
            this.Data = Path.Combine(this.Folder, "data");
            Directory.CreateDirectory(this.Data);
            Environment.SetEnvironmentVariable("WINDOWS_APP_DATA", Path.Combine(this.Folder, "AppData"));
        }

        public string Folder { get; private set; }

        public string Data { get; private set; }

        public string LocalFile(string name)
        {
            return File.ReadAllText(Path.Combine(this.Folder, "AppData", "LocalState", name));
        }

        public string RequestsLog
        {
            get { return File.Exists(Path.Combine(this.Data, "requests.log")) ? File.ReadAllText(Path.Combine(this.Data, "requests.log")) : string.Empty; }
        }

        /// <summary>Serves a file of tests/Data under the given API path.</summary>
        public void Serve(string path, string dataFile)
        {
            string target = Path.Combine(this.Data, path);
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(Path.Combine(AppContext.BaseDirectory, "Data", dataFile), target, true);
        }

        /// <summary>The API path under which a request with this body finds its own answer.</summary>
        public static string BodyKeyed<T>(string path, RestUpdateBase<T> request)
        {
            return $"{path}.{Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(request.Body))).Substring(0, 8).ToLowerInvariant()}.json";
        }

        public async Task<string> Host(params string[] args)
        {
            StringWriter output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(TextWriter.Synchronized(output));
            try
            {
                Task<int> run = Program.RunAsync(args);
                Xunit.Assert.Same(run, await Task.WhenAny(run, Task.Delay(20000)));
                Xunit.Assert.Equal(0, await run);
            }
            finally
            {
                Console.SetOut(console);
            }

            return output.ToString();
        }

        public void Dispose()
        {
            Directory.Delete(this.Folder, true);
        }
    }
}
