namespace Facebook.Core
{
    /// <summary>
    /// Which end of a feed a page extends: Top reloads the newest, Downward pages to older posts and
    /// Backwards to newer ones.
    /// </summary>
    internal enum FeedLoadDirection
    {
        Top,
        Downward,
        Backwards
    }
}
