using System;
using System.Threading.Tasks;
using Facebook.Client.Core.PlatformServices;
using Facebook.Client.Services.Infrastructure;
using Facebook.Data;
using Facebook.Data.Api;
using Windows.Foundation.Collections;

namespace Facebook.Services.ApplicationServices
{
    internal class PushNotificationActionResponseService
    {
        public PushNotificationActionResponseService(ToastService toastService, FriendsService friendsService, EventDataLoader eventDataLoader, FacebookApi facebookApi, INavigationService navigationService)
            : this(toastService)
        {
        }

        public PushNotificationActionResponseService(ToastService toastService)
        {
        }

        public Task ProcessResponse(string arguments, ValueSet userInput)
        {
            throw new NotImplementedException();
        }

        public Task PromptRetryAfterLogin(string arguments, ValueSet userInput)
        {
            throw new NotImplementedException();
        }
    }
}
