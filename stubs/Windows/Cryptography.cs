// Stands in for Windows.Security.Cryptography and .DataProtection of the Windows Runtime: data is
// protected with AES-GCM under a key that the System store keeps (DataProtection), so only data
// protected on this machine unprotects.
namespace Windows.Security.Cryptography
{
    using global::System.Runtime.InteropServices.WindowsRuntime;
    using global::System.Text;
    using Windows.Storage.Streams;

    public enum BinaryStringEncoding
    {
        Utf8 = 0,
        Utf16LE = 1,
    }

    public static class CryptographicBuffer
    {
        public static string ConvertBinaryToString(BinaryStringEncoding encoding, IBuffer buffer)
        {
            Encoding text = encoding == BinaryStringEncoding.Utf8 ? Encoding.UTF8 : Encoding.Unicode;
            return text.GetString(buffer.ToArray());
        }
    }
}

namespace Windows.Security.Cryptography.DataProtection
{
    using global::System;
    using global::System.Runtime.InteropServices.WindowsRuntime;
    using global::System.Security.Cryptography;
    using global::System.Threading.Tasks;
    using Windows.Storage.Streams;

    public sealed class DataProtectionProvider
    {
        private const int NonceSize = 12;
        private const int TagSize = 16;

        private readonly string protectionDescriptor;

        public DataProtectionProvider()
        {
        }

        public DataProtectionProvider(string protectionDescriptor)
        {
            this.protectionDescriptor = protectionDescriptor;
        }

        public Task<IBuffer> ProtectAsync(IBuffer data)
        {
            // This stub only checks whether a descriptor was given and never reads its text;
            // Windows reads the descriptor, such as LOCAL=user, to decide who may later unprotect
            // the data.
            if (string.IsNullOrEmpty(this.protectionDescriptor))
            {
                throw new InvalidOperationException("A provider made without a protection descriptor can only unprotect.");
            }

            byte[] plain = data.ToArray();
            byte[] result = new byte[NonceSize + TagSize + plain.Length];
            RandomNumberGenerator.Fill(result.AsSpan(0, NonceSize));
            using (AesGcm aes = new AesGcm(MachineKey(), TagSize))
            {
                aes.Encrypt(result.AsSpan(0, NonceSize), plain, result.AsSpan(NonceSize + TagSize), result.AsSpan(NonceSize, TagSize));
            }

            return Task.FromResult(result.AsBuffer());
        }

        public Task<IBuffer> UnprotectAsync(IBuffer data)
        {
            byte[] protectedBytes = data.ToArray();
            if (protectedBytes.Length < NonceSize + TagSize)
            {
                throw new CryptographicException("The data was not protected by this machine.");
            }

            byte[] plain = new byte[protectedBytes.Length - NonceSize - TagSize];
            using (AesGcm aes = new AesGcm(MachineKey(), TagSize))
            {
                aes.Decrypt(protectedBytes.AsSpan(0, NonceSize), protectedBytes.AsSpan(NonceSize + TagSize), protectedBytes.AsSpan(NonceSize, TagSize), plain);
            }

            return Task.FromResult(plain.AsBuffer());
        }

        private static byte[] MachineKey()
        {
            string key = null;
            SystemStore.Update<ProtectionKey>("DataProtection", stored => key = stored.Key ??= Convert.ToBase64String(RandomNumberGenerator.GetBytes(32)));
            return Convert.FromBase64String(key);
        }

        private sealed class ProtectionKey
        {
            public string Key { get; set; }
        }
    }
}
