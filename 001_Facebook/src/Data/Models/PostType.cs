/*
 * Maps the stream's numeric type codes to names; the explicit values let a post's type number read
 * straight into the matching member.
 */
namespace Facebook.Data.Models
{
    /// <summary>
    /// The stream's type codes.
    /// </summary>
    internal enum PostType
    {
        Unknown = 0,
        GroupCreated = 11,
        EventCreated = 12,
        StatusUpdate = 46,
        WallPost = 56,
        ProfilePictureChanged = 60,
        TaggedInPhoto = 65,
        NoteCreated = 66,
        LinkPosted = 80,
        VideoPosted = 128,
        AppStory = 237,
        PhotosPosted = 247,
        CheckIn = 285,
        CoverPhotoChanged = 373
    }
}
