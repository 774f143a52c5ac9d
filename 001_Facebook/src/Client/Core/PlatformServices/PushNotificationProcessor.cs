using System.Collections.Generic;
using System.Threading.Tasks;
using System.Xml.Linq;
using Facebook.Client.Services.Infrastructure;
using Facebook.Data;
using Facebook.Data.Api;
using Facebook.Data.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Facebook.Client.Core.PlatformServices
{
    /// <summary>
    /// Shows a raw push for the signed-in user as a toast with the actions that fit its kind, and
    /// its unread count on the tile. The push only refers to the notification and its photo, which
    /// are loaded from the API.
    /// </summary>
    internal class PushNotificationProcessor
    {
        private readonly ICurrentUser currentUser;
        private readonly FacebookDataLoader dataLoader;
        private readonly PhotosApi photos;
        private readonly TileService tileService;
        private readonly ToastService toastService;

        public PushNotificationProcessor(ICurrentUser currentUser, FacebookDataLoader dataLoader, PhotosApi photos, TileService tileService, ToastService toastService, IUIOperations uiOperations)
        {
            this.currentUser = currentUser;
            this.dataLoader = dataLoader;
            this.photos = photos;
            this.tileService = tileService;
            this.toastService = toastService;
        }

        public async Task ShowFor(string content)
        {
            PushContent push = JsonConvert.DeserializeObject<PushContent>(content);
            if (push.UserId != this.currentUser.UserSettings.UserId)
            {
                return;
            }

            Notification notification = await this.dataLoader.LoadNotification(push.NotificationId).ConfigureAwait(false);
            XElement binding = new XElement("binding", new XAttribute("template", "ToastGeneric"), new XElement("text", notification.Title));
            if (push.PhotoId != null)
            {
                Photo photo = (await this.photos.GetPhoto(push.PhotoId).ConfigureAwait(false)).Response;
                binding.Add(new XElement("image", new XAttribute("placement", "hero"), new XAttribute("src", photo.Source)));
            }

            XElement toast = new XElement("toast", new XAttribute("launch", Arguments("open", push)), new XElement("visual", binding));
            toast.Add(new XElement("actions", Actions(push)));
            this.toastService.SendToast(toast.ToString(SaveOptions.DisableFormatting), push.NotificationId);
            this.tileService.ShowUnread(push.UnreadCount, notification.Title);
        }

        /// <summary>
        /// A reply box on a comment or a message, confirm on a friend request, the answers on an
        /// event invitation.
        /// </summary>
        private static IEnumerable<XElement> Actions(PushContent push)
        {
            switch (push.Type)
            {
                case "comment":
                case "message":
                    yield return new XElement("input", new XAttribute("id", "reply"), new XAttribute("type", "text"), new XAttribute("placeHolderContent", "Write a reply"));
                    yield return Action("Reply", Arguments("reply", push), new XAttribute("hint-inputId", "reply"));
                    break;
                case "friend_request":
                    yield return Action("Confirm", Arguments("confirm", push));
                    break;
                case "event":
                    yield return Action("Going", Arguments("rsvp", push, "attending"));
                    yield return Action("Maybe", Arguments("rsvp", push, "maybe"));
                    yield return Action("Can't go", Arguments("rsvp", push, "declined"));
                    break;
            }
        }

        private static XElement Action(string content, string arguments, params XAttribute[] more)
        {
            return new XElement("action", new XAttribute("content", content), new XAttribute("arguments", arguments), new XAttribute("activationType", "background"), more);
        }

        /// <summary>
        /// What the notification action task reads: the action's "type", the push's kind and the
        /// object it is about, and the answer where one is chosen.
        /// </summary>
        private static string Arguments(string action, PushContent push, string answer = null)
        {
            JObject arguments = new JObject { ["type"] = action, ["kind"] = push.Type, ["object_id"] = push.ObjectId };
            if (answer != null)
            {
                arguments["answer"] = answer;
            }

            return arguments.ToString(Formatting.None);
        }

        /// <summary>
        /// The raw push's content.
        /// </summary>
        private class PushContent
        {
            [JsonProperty("user_id")]
            public string UserId { get; set; }

            [JsonProperty("type")]
            public string Type { get; set; }

            [JsonProperty("notification_id")]
            public string NotificationId { get; set; }

            [JsonProperty("object_id")]
            public string ObjectId { get; set; }

            [JsonProperty("photo_id")]
            public string PhotoId { get; set; }

            [JsonProperty("unread_count")]
            public int UnreadCount { get; set; }
        }
    }
}
