// Stands in for Windows.Networking.PushNotifications of the Windows Runtime: a raw push, and the
// app's push channel, kept in the System store (PushChannel) until it expires.
namespace Windows.Networking.PushNotifications
{
    using global::System;
    using global::System.Threading.Tasks;

    public sealed class RawNotification
    {
        public RawNotification(string content)
        {
            this.Content = content;
        }

        public string Content { get; private set; }
    }

    public sealed class PushNotificationChannel
    {
        public string Uri { get; set; }

        public DateTimeOffset ExpirationTime { get; set; }
    }

    public static class PushNotificationChannelManager
    {
        public static Task<PushNotificationChannel> CreatePushNotificationChannelForApplicationAsync()
        {
            PushNotificationChannel channel = null;
            SystemStore.Update<PushNotificationChannel>("PushChannel", stored =>
            {
                if (stored.Uri == null || stored.ExpirationTime <= DateTimeOffset.Now)
                {
                    stored.Uri = "https://notify.windows.example/?token=" + Guid.NewGuid().ToString("N");
                    stored.ExpirationTime = DateTimeOffset.Now.AddDays(30);
                }

                channel = stored;
            });
            return Task.FromResult(channel);
        }
    }
}
