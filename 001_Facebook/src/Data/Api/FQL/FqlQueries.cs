using System.Collections.Generic;
using Facebook.Data.Models;

namespace Facebook.Data.Api.FQL
{
    internal static class FqlQueries
    {
        /// <summary>
        /// The profiles whose ids the feed query's results hold in the given field.
        /// </summary>
        public static MultiQueryInfo GetProfileNameSubquery(string key, string field, MultiQueryInfo feedQuery)
        {
            string query = string.Format("SELECT {0} FROM profile WHERE id IN (SELECT {1} FROM #{2})", Profile.FieldList(), field, feedQuery.Key);
            return new MultiQueryInfo { Key = key, Query = query, Type = typeof(List<Profile>) };
        }

        /// <summary>
        /// The places whose ids the feed query's results hold in the given field.
        /// </summary>
        public static MultiQueryInfo GetPlaceSubQuery(string key, string field, MultiQueryInfo feedQuery)
        {
            string query = string.Format("SELECT {0} FROM place WHERE page_id IN (SELECT {1} FROM #{2})", Place.FieldList(), field, feedQuery.Key);
            return new MultiQueryInfo { Key = key, Query = query, Type = typeof(List<Place>) };
        }
    }
}
