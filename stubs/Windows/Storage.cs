// Stands in for Windows.Storage and Windows.Storage.Streams of the Windows Runtime: the app's local
// folder over <WINDOWS_APP_DATA>/LocalState, its files and byte buffers.
namespace Windows.Storage
{
    using global::System.Collections.Generic;
    using global::System.IO;
    using global::System.Text;
    using global::System.Threading.Tasks;

    public enum CreationCollisionOption
    {
        ReplaceExisting = 1,
        OpenIfExists = 3,
    }

    public interface IStorageItem
    {
        string Path { get; }
    }

    public interface IStorageFile : IStorageItem
    {
    }

    public sealed class ApplicationData
    {
        private ApplicationData()
        {
        }

        public static ApplicationData Current { get; } = new ApplicationData();

        public StorageFolder LocalFolder
        {
            get { return new StorageFolder(global::System.IO.Path.Combine(SystemStore.AppDataFolder, "LocalState")); }
        }
    }

    public sealed class StorageFolder : IStorageItem
    {
        internal StorageFolder(string path)
        {
            Directory.CreateDirectory(path);
            this.Path = path;
        }

        public string Path { get; private set; }

        public Task<IStorageItem> TryGetItemAsync(string name)
        {
            string path = global::System.IO.Path.Combine(this.Path, name);
            IStorageItem item = File.Exists(path) ? new StorageFile(path) : Directory.Exists(path) ? new StorageFolder(path) : null;
            return Task.FromResult(item);
        }

        public Task<StorageFile> CreateFileAsync(string desiredName, CreationCollisionOption options)
        {
            string path = global::System.IO.Path.Combine(this.Path, desiredName);
            if (!File.Exists(path) || options == CreationCollisionOption.ReplaceExisting)
            {
                File.WriteAllBytes(path, new byte[0]);
            }

            return Task.FromResult(new StorageFile(path));
        }
    }

    public sealed class StorageFile : IStorageFile
    {
        internal StorageFile(string path)
        {
            this.Path = path;
        }

        public string DisplayName
        {
            get { return global::System.IO.Path.GetFileNameWithoutExtension(this.Path); }
        }

        public string Path { get; private set; }
    }

    public static class FileIO
    {
        public static Task<string> ReadTextAsync(IStorageFile file)
        {
            return File.ReadAllTextAsync(file.Path, Encoding.UTF8);
        }

        public static Task WriteTextAsync(IStorageFile file, string contents)
        {
            return File.WriteAllTextAsync(file.Path, contents, new UTF8Encoding(false));
        }

        public static Task WriteBytesAsync(IStorageFile file, byte[] buffer)
        {
            return File.WriteAllBytesAsync(file.Path, buffer);
        }

        public static Task AppendLinesAsync(IStorageFile file, IEnumerable<string> lines)
        {
            return File.AppendAllLinesAsync(file.Path, lines, new UTF8Encoding(false));
        }
    }
}

namespace Windows.Storage.Streams
{
    public interface IBuffer
    {
    }

    /// <summary>
    /// Keeps only the Uri; unlike the Windows class, it offers no way to open a stream.
    /// </summary>
    public sealed class RandomAccessStreamReference
    {
        public global::System.Uri Uri { get; set; }

        public static RandomAccessStreamReference CreateFromUri(global::System.Uri uri)
        {
            return new RandomAccessStreamReference { Uri = uri };
        }
    }
}

namespace System.Runtime.InteropServices.WindowsRuntime
{
    using global::Windows.Storage.Streams;

    public static class WindowsRuntimeBufferExtensions
    {
        public static IBuffer AsBuffer(this byte[] source)
        {
            return new ByteBuffer(source);
        }

        /// <summary>
        /// The cast means only buffers made by AsBuffer work here, whereas the Windows extension
        /// copies out of any buffer. The bytes are cloned, so changes to the returned array do not
        /// reach the buffer.
        /// </summary>
        public static byte[] ToArray(this IBuffer source)
        {
            return (byte[])((ByteBuffer)source).Bytes.Clone();
        }

        private sealed class ByteBuffer : IBuffer
        {
            public ByteBuffer(byte[] bytes)
            {
                this.Bytes = bytes ?? throw new ArgumentNullException(nameof(bytes));
            }

            public byte[] Bytes { get; private set; }
        }
    }
}
