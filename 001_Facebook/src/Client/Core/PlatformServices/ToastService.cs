using Windows.Data.Xml.Dom;
using Windows.UI.Notifications;

namespace Facebook.Client.Core.PlatformServices
{
    internal class ToastService
    {
        /// <summary>
        /// Shows the toast that the XML describes, under the tag given (none when empty).
        /// </summary>
        public void SendToast(string xml, string tag)
        {
            XmlDocument content = new XmlDocument();
            content.LoadXml(xml);
            ToastNotification toast = new ToastNotification(content);
            if (!string.IsNullOrEmpty(tag))
            {
                toast.Tag = tag;
            }

            ToastNotificationManager.CreateToastNotifier().Show(toast);
        }
    }
}
