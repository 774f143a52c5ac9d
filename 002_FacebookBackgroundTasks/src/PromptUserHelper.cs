/*
 * Builds a toast from the Windows image-and-text template, puts the message in its first text
 * element, sets a long display duration and a JSON launch argument, and shows it through the app's
 * default toast notifier.
 */
using Windows.Data.Xml.Dom;
using Windows.UI.Notifications;

namespace Facebook.BackgroundTasks
{
    internal static class PromptUserHelper
    {
        internal static void ShowToast(string message)
        {
            var toastXml = ToastNotificationManager.GetTemplateContent(ToastTemplateType.ToastImageAndText01);
            var toastNodes = toastXml.GetElementsByTagName("text");
            toastNodes[0].AppendChild(toastXml.CreateTextNode(message));

            var toastNode = toastXml.SelectSingleNode("/toast");
            ((XmlElement)toastNode).SetAttribute("duration", "long");
            ((XmlElement)toastNode).SetAttribute("launch", "{\"type\":\"toast\"}");


            var toast = new ToastNotification(toastXml);
            ToastNotificationManager.CreateToastNotifier().Show(toast);
        }
    }
}
