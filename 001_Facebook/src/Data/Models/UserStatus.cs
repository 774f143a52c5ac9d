/*
 * Holds one of the user's own posts. The fields FieldList names match the JSON properties one to
 * one. Type reads through StatusType's names, and UpdatedTime is nullable, so a post without
 * updated_time keeps null.
 */
using System;
using Facebook.Core;
using Newtonsoft.Json;

namespace Facebook.Data.Models
{
    /// <summary>
    /// A post of the user's own, as the posts edge returns it.
    /// </summary>
    internal class UserStatus
    {
        [JsonProperty("id")]
        public FbId ModelIdentifier { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("story")]
        public string Story { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("link")]
        public string Link { get; set; }

        [JsonProperty("type")]
        public StatusType Type { get; set; }

        [JsonProperty("updated_time")]
        public DateTime? UpdatedTime { get; set; }

        public static string FieldList()
        {
            return "id,message,story,name,link,type,updated_time";
        }
    }
}
