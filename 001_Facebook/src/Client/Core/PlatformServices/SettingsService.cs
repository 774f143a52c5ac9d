/*
 * Stores settings as JSON tokens by key in one file, re-reading the whole file on every get and
 * set so nothing is cached. SetValue reads, changes one key and writes everything back while
 * holding a lock on fileService, so two concurrent setters cannot drop each other's keys; the file
 * calls are waited on synchronously.
 */
using System.Collections.Generic;
using Facebook.SocialIntegration;
using Newtonsoft.Json.Linq;

namespace Facebook.Client.Core.PlatformServices
{
    /// <summary>
    /// The app's settings, kept as one JSON object in the file "settings" of the local folder.
    /// </summary>
    internal class SettingsService
    {
        private const string SettingsFile = "settings";

        private readonly FileService fileService = new FileService();

        public T GetValue<T>(string key, T defaultValue)
        {
            Dictionary<string, JToken> settings = this.Read();
            return settings.TryGetValue(key, out JToken value) ? value.ToObject<T>() : defaultValue;
        }

        public void SetValue<T>(string key, T value)
        {
            lock (this.fileService)
            {
                Dictionary<string, JToken> settings = this.Read();
                settings[key] = JToken.FromObject(value);
                this.fileService.WriteFile(SettingsFile, settings).GetAwaiter().GetResult();
            }
        }

        private Dictionary<string, JToken> Read()
        {
            // A null read yields an empty map, so GetValue returns its default and SetValue starts
            // a fresh one.
            return this.fileService.ReadFile<Dictionary<string, JToken>>(SettingsFile).GetAwaiter().GetResult() ?? new Dictionary<string, JToken>();
        }
    }
}
