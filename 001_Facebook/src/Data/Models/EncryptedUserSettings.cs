namespace Facebook.Data.Models
{
    /// <summary>
    /// The session as it is stored: each field of UserSettings protected on its own.
    /// </summary>
    internal class EncryptedUserSettings
    {
        public byte[] AccessToken { get; set; }

        public byte[] UserId { get; set; }

        public byte[] UserName { get; set; }

        public byte[] SessionKey { get; set; }

        public byte[] SessionSecret { get; set; }

        public byte[] Locale { get; set; }
    }
}
