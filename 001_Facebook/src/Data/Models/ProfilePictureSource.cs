/*
 * Names the fields id, url, height and width for a query.
 */
namespace Facebook.Data.Models
{
    internal class ProfilePictureSource
    {
        public static string FieldList()
        {
            return "id, url, height, width";
        }
    }
}
