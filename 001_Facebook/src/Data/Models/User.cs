/*
 * Names the fields uid and name for a query.
 */
namespace Facebook.Data.Models
{
    internal class User
    {
        public static string FieldList()
        {
            return "uid, name";
        }
    }
}
