/*
 * Holds the signed-in session as plain strings; EncryptedUserSettings has one byte-array field for
 * each of these six.
 */
namespace Facebook.Data.Models
{
    /// <summary>
    /// The signed-in user's session.
    /// </summary>
    internal class UserSettings
    {
        public string AccessToken { get; set; }

        public string UserId { get; set; }

        public string UserName { get; set; }

        public string SessionKey { get; set; }

        public string SessionSecret { get; set; }

        public string Locale { get; set; }
    }
}
