namespace Facebook.Data.Api
{
    /// <summary>
    /// Which posts of a wall to keep, by who wrote them.
    /// </summary>
    internal enum PostFilter
    {
        None,
        FriendPosts,
        PostsByFriends
    }
}
