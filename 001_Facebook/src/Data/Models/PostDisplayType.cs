namespace Facebook.Data.Models
{
    /// <summary>
    /// How a post is shown.
    /// </summary>
    internal enum PostDisplayType
    {
        Unknown,
        Status,
        Text,
        Photo,
        PhotoAlbum,
        AttachedLink,
        LinkShare,
        Video,
        Check_in,
        ProfileUpdate
    }
}
