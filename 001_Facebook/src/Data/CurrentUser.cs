/*
 * Holds the signed-in user's settings in one settable property, as ICurrentUser requires.
 */
using Facebook.Data.Models;

namespace Facebook.Data
{
    internal class CurrentUser : ICurrentUser
    {
        public UserSettings UserSettings { get; set; }
    }
}
