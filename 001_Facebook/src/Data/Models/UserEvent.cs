/*
 * Holds an event's id, name, times, location and description, the same fields FieldList names. A
 * missing start_time leaves StartTime at its default value, while EndTime is nullable and stays
 * null when the answer leaves it out.
 */
using System;
using Newtonsoft.Json;

namespace Facebook.Data.Models
{
    /// <summary>
    /// An event the user is invited to or goes to.
    /// </summary>
    internal class UserEvent
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("start_time")]
        public DateTimeOffset StartTime { get; set; }

        [JsonProperty("end_time")]
        public DateTimeOffset? EndTime { get; set; }

        [JsonProperty("location")]
        public string Location { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        public static string FieldList()
        {
            return "id,name,start_time,end_time,location,description";
        }
    }
}
