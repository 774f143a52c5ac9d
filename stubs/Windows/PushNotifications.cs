// Stands in for Windows.Networking.PushNotifications of the Windows Runtime: a raw push.
namespace Windows.Networking.PushNotifications
{
    public sealed class RawNotification
    {
        public RawNotification(string content)
        {
            this.Content = content;
        }

        public string Content { get; private set; }
    }
}
