// Stands in for what Windows itself keeps on the machine: one JSON file per store under
// <WINDOWS_APP_DATA>/System, so one run sees what an earlier run left.
namespace Windows
{
    using global::System;
    using global::System.IO;
    using global::System.Text.Encodings.Web;
    using global::System.Text.Json;

    public static class SystemStore
    {
        private static readonly object Gate = new object();

        public static string AppDataFolder
        {
            get { return Path.GetFullPath(Environment.GetEnvironmentVariable("WINDOWS_APP_DATA") ?? "AppData"); }
        }

        public static string PathOf(string store)
        {
            return Path.Combine(AppDataFolder, "System", store + ".json");
        }

        public static T Read<T>(string store) where T : new()
        {
            lock (Gate)
            {
                string path = PathOf(store);
                return File.Exists(path) ? JsonSerializer.Deserialize<T>(File.ReadAllText(path)) : new T();
            }
        }

        public static void Update<T>(string store, Action<T> change) where T : new()
        {
            lock (Gate)
            {
                T value = Read<T>(store);
                change(value);
                Directory.CreateDirectory(Path.GetDirectoryName(PathOf(store)));
                File.WriteAllText(PathOf(store), JsonSerializer.Serialize(value, new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
            }
        }
    }
}
