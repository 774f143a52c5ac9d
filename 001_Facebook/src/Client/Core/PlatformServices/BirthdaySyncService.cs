namespace Facebook.Client.Core.PlatformServices
{
    internal class BirthdaySyncService
    {
    }
}
