/*
 * Holds a notification's id and title, the two fields FieldList asks the Graph API for.
 */
using Newtonsoft.Json;

namespace Facebook.Data.Models
{
    internal class Notification
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        public static string FieldList()
        {
            return "id,title";
        }
    }
}
