/*
 * Declares an empty model type with no members.
 */
namespace Facebook.Data.Models
{
    internal class FriendRequest
    {
    }
}
