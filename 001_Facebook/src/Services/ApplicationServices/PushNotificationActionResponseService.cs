using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Facebook.Client.Core.PlatformServices;
using Facebook.Client.Services.Infrastructure;
using Facebook.Core.Logging;
using Facebook.Core.Protocol;
using Facebook.Data;
using Facebook.Data.Api;
using Facebook.Localization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Windows.Foundation.Collections;

namespace Facebook.Services.ApplicationServices
{
    /// <summary>
    /// Carries out the action taken on a push's toast, as its arguments name it.
    /// </summary>
    internal class PushNotificationActionResponseService
    {
        private readonly ToastService toastService;
        private readonly FriendsService friendsService;
        private readonly EventDataLoader eventDataLoader;
        private readonly FacebookApi facebookApi;
        private readonly INavigationService navigationService;

        public PushNotificationActionResponseService(ToastService toastService, FriendsService friendsService, EventDataLoader eventDataLoader, FacebookApi facebookApi, INavigationService navigationService)
            : this(toastService)
        {
            this.friendsService = friendsService;
            this.eventDataLoader = eventDataLoader;
            this.facebookApi = facebookApi;
            this.navigationService = navigationService;
        }

        /// <summary>
        /// Leaves the other services null, so ProcessResponse needs the longer constructor for
        /// every known action.
        /// </summary>
        public PushNotificationActionResponseService(ToastService toastService)
        {
            this.toastService = toastService;
        }

        /// <summary>
        /// reply (with the typed text), confirm (a friend request), rsvp (an event invitation) or
        /// open (the app at the item); any other action is left alone.
        /// </summary>
        public async Task ProcessResponse(string arguments, ValueSet userInput)
        {
            // arguments must be JSON object text; anything else makes Parse throw.
            JObject action = JObject.Parse(arguments);
            // A missing key casts to null.
            string kind = (string)action["kind"];
            string objectId = (string)action["object_id"];
            ApiResponse<JObject> result;
            switch ((string)action["type"])
            {
                case "reply":
                    // The flag is true only for kind "message"; null input or a non-string value
                    // sends an empty reply.
                    result = await this.facebookApi.Reply(objectId, kind == "message", userInput?["reply"] as string ?? string.Empty).ConfigureAwait(false);
                    break;
                case "confirm":
                    result = await this.friendsService.ConfirmFriendRequest(objectId).ConfigureAwait(false);
                    break;
                case "rsvp":
                    result = await this.eventDataLoader.AnswerInvitation(objectId, (string)action["answer"]).ConfigureAwait(false);
                    break;
                // Navigation has no result to check, so this case returns at once.
                case "open":
                    // A friend request opens the user's profile; every other kind opens the post
                    // detail.
                    await this.navigationService.NavigateToProtocolLink(kind == "friend_request"
                        ? ProtocolLinkBuilder.BuildProtocolLinkProfile(objectId, "user")
                        : ProtocolLinkBuilder.BuildProtocolLinkPostDetail(objectId)).ConfigureAwait(false);
                    return;
                default:
                    // An unknown or missing type is only logged.
                    Log.Write(LogPriority.Info, LogArea.Notifications, "No action for " + arguments);
                    return;
            }

            // Failures are logged, not thrown, so the caller never sees them.
            if (!result.HasResponse)
            {
                Log.HandledException(LogArea.Notifications, result.Exception, "Action failed: " + arguments, nameof(this.ProcessResponse));
            }
        }

        /// <summary>
        /// Asks the user to sign in; the toast's launch keeps the action and its input, so that it
        /// can be retried then.
        /// </summary>
        public Task PromptRetryAfterLogin(string arguments, ValueSet userInput)
        {
            // The original arguments are kept as one string inside the launch JSON, not merged
            // into it.
            JObject retry = new JObject
            {
                ["type"] = "retry_after_login",
                ["arguments"] = arguments,
                ["user_input"] = new JObject((userInput ?? new ValueSet()).Select(i => new JProperty(i.Key, i.Value?.ToString())))
            };
            XElement toast = new XElement(
                "toast",
                new XAttribute("launch", retry.ToString(Formatting.None)),
                new XElement("visual", new XElement("binding", new XAttribute("template", "ToastGeneric"), new XElement("text", AppResources.RetryAfterLoginMessage))));
            this.toastService.SendToast(toast.ToString(SaveOptions.DisableFormatting), string.Empty);
            // The toast is sent synchronously, so the returned task is already complete.
            return Task.CompletedTask;
        }
    }
}
