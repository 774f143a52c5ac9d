using Facebook.Data.Models;

namespace Facebook.Data
{
    /// <summary>
    /// The signed-in user whose session the API calls use.
    /// </summary>
    internal interface ICurrentUser
    {
        UserSettings UserSettings { get; set; }
    }
}
