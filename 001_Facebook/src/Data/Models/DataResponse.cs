using System.Collections.Generic;
using Newtonsoft.Json;

namespace Facebook.Data.Models
{
    /// <summary>
    /// A list as the Graph API answers it.
    /// </summary>
    internal class DataResponse<T>
    {
        [JsonProperty("data")]
        public List<T> Data { get; set; }
    }
}
