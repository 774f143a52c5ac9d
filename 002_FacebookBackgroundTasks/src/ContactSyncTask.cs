using Windows.ApplicationModel.Background;

#pragma warning disable 0108
namespace Facebook.BackgroundTasks
{
    public sealed partial class ContactSyncTask : IBackgroundTask
    {
    }
}
#pragma warning restore 0108
