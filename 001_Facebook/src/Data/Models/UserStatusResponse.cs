/*
 * Wraps the data list of UserStatus items that an answer holds.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Facebook.Data.Models
{
    internal class UserStatusResponse
    {
        [JsonProperty("data")]
        public List<UserStatus> Data { get; set; }
    }
}
