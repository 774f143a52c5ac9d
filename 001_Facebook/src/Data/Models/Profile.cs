using Facebook.Core;
using Newtonsoft.Json;

namespace Facebook.Data.Models
{
    /// <summary>
    /// A user, page or group that posts, is posted to or is tagged.
    /// </summary>
    internal class Profile
    {
        [JsonProperty("id")]
        public FbId ModelIdentifier { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("type")]
        public ProfileType ProfileType { get; set; }

        public static string FieldList()
        {
            return "id, name, type";
        }
    }

    internal enum ProfileType
    {
        User,
        Page,
        Group,
        Event,
        Application
    }
}
