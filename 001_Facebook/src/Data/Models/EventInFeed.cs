/*
 * Names the fields eid, name, start_time and location for a query.
 */
namespace Facebook.Data.Models
{
    internal class EventInFeed
    {
        public static string FieldList()
        {
            return "eid, name, start_time, location";
        }
    }
}
