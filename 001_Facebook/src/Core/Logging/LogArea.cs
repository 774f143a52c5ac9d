namespace Facebook.Core.Logging
{
    internal enum LogArea
    {
        Application,
        Network
    }
}
