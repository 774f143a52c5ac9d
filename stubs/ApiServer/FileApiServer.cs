// Stands in for the remote API server: a loopback HTTP server that answers each request with a
// file of its data folder and computes nothing. A file at the request's exact path is answered as
// it is; otherwise <path>.<first 8 hex digits of the body's SHA-1>.json (for a request with a
// body), then <path>.json; else 404. Every request is logged to stdout and <data>/requests.log.
namespace ApiServer
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Security.Cryptography;
    using System.Text;
    using System.Threading.Tasks;

    public sealed class FileApiServer : IDisposable
    {
        private readonly string dataFolder;
        private readonly HttpListener listener = new HttpListener();
        private readonly object logGate = new object();

        public FileApiServer(string dataFolder)
        {
            this.dataFolder = Path.GetFullPath(dataFolder);
        }

        public Uri BaseUri { get; private set; }

        /// <summary>Starts listening on 127.0.0.1 at the given port, or at a free one for 0.</summary>
        public Uri Start(int port = 0)
        {
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }

            this.BaseUri = new Uri($"http://127.0.0.1:{port}/");
            this.listener.Prefixes.Add(this.BaseUri.ToString());
            this.listener.Start();
            Task.Run(this.ServeAsync);
            return this.BaseUri;
        }

        public void Dispose()
        {
            this.listener.Close();
        }

        private async Task ServeAsync()
        {
            while (this.listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await this.listener.GetContextAsync().ConfigureAwait(false);
                }
                catch (Exception) when (!this.listener.IsListening)
                {
                    return;
                }

                this.Answer(context);
            }
        }

        private void Answer(HttpListenerContext context)
        {
            byte[] body;
            using (MemoryStream buffer = new MemoryStream())
            {
                context.Request.InputStream.CopyTo(buffer);
                body = buffer.ToArray();
            }

            string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath).Trim('/');
            string bodyFile = body.Length > 0 ? $"{path}.{Convert.ToHexString(SHA1.HashData(body)).Substring(0, 8).ToLowerInvariant()}.json" : null;
            string answer = new[] { path, bodyFile, path + ".json" }
                .FirstOrDefault(name => name != null && this.IsDataFile(name));

            this.Log($"{context.Request.HttpMethod} {context.Request.Url.PathAndQuery}" +
                (body.Length > 0 ? $" body {bodyFile}: {Encoding.UTF8.GetString(body)}" : string.Empty) +
                $" -> {answer ?? "404"}");

            context.Response.StatusCode = answer != null ? 200 : 404;
            if (answer != null)
            {
                context.Response.ContentType = answer.EndsWith(".json") ? "application/json" : "application/octet-stream";
                byte[] content = File.ReadAllBytes(Path.Combine(this.dataFolder, answer));
                context.Response.OutputStream.Write(content, 0, content.Length);
            }

            context.Response.Close();
        }

        private bool IsDataFile(string name)
        {
            string full = Path.GetFullPath(Path.Combine(this.dataFolder, name));
            return name.Length > 0 && full.StartsWith(this.dataFolder + Path.DirectorySeparatorChar) && File.Exists(full);
        }

        private void Log(string line)
        {
            lock (this.logGate)
            {
                Console.WriteLine(line);
                File.AppendAllText(Path.Combine(this.dataFolder, "requests.log"), line + Environment.NewLine);
            }
        }
    }
}
