using System.Collections.Generic;
using Newtonsoft.Json;

namespace Facebook.Data.Api.Json
{
    internal static class JSONHelper
    {
        /// <summary>
        /// One JSON object with a property for each entry.
        /// </summary>
        public static string ConvertToJSONAssociativeArray(IDictionary<string, string> values)
        {
            return JsonConvert.SerializeObject(values);
        }
    }
}
