using Windows.ApplicationModel.Background;
using Windows.Foundation;
using Windows.UI.Notifications;

using Facebook.Client.Core.Infrastructure;

#pragma warning disable 618
using Facebook.Client.Core;
using Facebook.Client.Core.PlatformServices;
using Facebook.Core.Logging;
using Facebook.Services.FBServices.Interfaces;
#pragma warning restore 618

#pragma warning disable 0108
namespace Facebook.BackgroundTasks
{
    public sealed partial class KeepChannelAliveTask : IBackgroundTask
    {        
    }
}
#pragma warning restore 0108
