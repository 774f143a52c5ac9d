using System.Linq;
using Facebook.Data.Models;
using Facebook.Data.Api.FQL;

namespace Facebook.Data.Api.Requests
{
    internal static class GetImagesRequestHelper
    {
        /// <summary>
        /// Take in a single image unique id query and return the actual phto urls
        /// </summary>
        /// <param name="queryName">query result we are joining with images</param>
        public static string GetImages(string queryName)
        {
            // The queryName argument names a result set; the caller passes it with a leading '#',
            // as in "#Feed". Rows come back ordered by width, narrowest first.
            return string.Format("SELECT {1} FROM photo_src WHERE photo_id IN (SELECT attachment from {0}) ORDER BY width", queryName, PhotoSource.FieldList());
        }
    }
}
