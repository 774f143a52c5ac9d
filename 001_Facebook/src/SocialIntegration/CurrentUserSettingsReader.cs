/*
 * Loads the stored current-user credentials, trying an encrypted settings file first and an older
 * plain one second. ReadEncryptedUserSettings asks the FileService for the encrypted record; only
 * when that read returns null does it try the plain UserSettings file. Encrypted fields are each
 * unprotected through the Windows DataProtectionProvider and decoded as UTF-8 into a new
 * UserSettings. The result is null when neither read yields an object.
 */
namespace Facebook.SocialIntegration
{
    using System;
    using System.Runtime.InteropServices.WindowsRuntime;
    using System.Threading.Tasks;
    using Facebook.Data;
    using Facebook.Data.Models;
    using Facebook.SocialIntegration;

    using Windows.Security.Cryptography;
    using Windows.Security.Cryptography.DataProtection;
    using Windows.Storage.Streams;

    internal class CurrentUserSettingsReader
    {
        /// <summary>
        /// Name of the older plain settings file, read only when the encrypted file yields nothing.
        /// </summary>
        private const string UserSettingsFileOldUnencryptedFile = "userSettings";
        private const string UserSettingsFileEncrypted = "userSettings.v2.dat";

        private readonly FileService fileService;

        public CurrentUserSettingsReader(FileService fileService)
        {
            this.fileService = fileService;
        }

        /// <summary>
        /// Returns a CurrentUser holding settings from the first file that yields an object, or
        /// null when both reads return null. Encrypted data wins even if the old file also exists.
        /// </summary>
        public async Task<CurrentUser> ReadEncryptedUserSettings()
        {
            CurrentUser currentUser = null;

            EncryptedUserSettings encryptedUserSettings = await this.fileService.ReadFile<EncryptedUserSettings>(UserSettingsFileEncrypted);
            if (encryptedUserSettings != null)
            {
                currentUser = new CurrentUser { UserSettings = await this.Decrypt(encryptedUserSettings) };
            }
            else
            {
                // On the fallback path the plain file is read straight into UserSettings, with no
                // decryption step.
                UserSettings userSettings = await this.fileService.ReadFile<UserSettings>(UserSettingsFileOldUnencryptedFile);
                if (userSettings != null)
                {
                    currentUser = new CurrentUser { UserSettings = userSettings };
                }
            }

            return currentUser;
        }

        /// <summary>
        /// Decrypts six fields in sequence with one provider. Each stored byte array is wrapped as
        /// an IBuffer, unprotected, then converted from UTF-8 bytes to a string. Any UserSettings
        /// members not assigned here keep their defaults.
        /// </summary>
        private async Task<UserSettings> Decrypt(EncryptedUserSettings encryptedUserSettings)
        {
            var dataProtectionProvider = new DataProtectionProvider();

            UserSettings userSettings = new UserSettings();
            userSettings.AccessToken = CryptographicBuffer.ConvertBinaryToString(
                BinaryStringEncoding.Utf8,
                await dataProtectionProvider.UnprotectAsync(encryptedUserSettings.AccessToken.AsBuffer()));

            userSettings.UserId = CryptographicBuffer.ConvertBinaryToString(
                BinaryStringEncoding.Utf8,
                await dataProtectionProvider.UnprotectAsync(encryptedUserSettings.UserId.AsBuffer()));

            userSettings.UserName = CryptographicBuffer.ConvertBinaryToString(
                BinaryStringEncoding.Utf8,
                await dataProtectionProvider.UnprotectAsync(encryptedUserSettings.UserName.AsBuffer()));

            userSettings.SessionKey = CryptographicBuffer.ConvertBinaryToString(
                BinaryStringEncoding.Utf8,
                await dataProtectionProvider.UnprotectAsync(encryptedUserSettings.SessionKey.AsBuffer()));

            userSettings.SessionSecret = CryptographicBuffer.ConvertBinaryToString(
                BinaryStringEncoding.Utf8,
                await dataProtectionProvider.UnprotectAsync(encryptedUserSettings.SessionSecret.AsBuffer()));

            // Nothing here catches exceptions, so a failed unprotect on any field faults the whole
            // task and no partly filled settings are returned.
            userSettings.Locale = CryptographicBuffer.ConvertBinaryToString(
                BinaryStringEncoding.Utf8,
                await dataProtectionProvider.UnprotectAsync(encryptedUserSettings.Locale.AsBuffer()));

            return userSettings;
        }
    }
}
