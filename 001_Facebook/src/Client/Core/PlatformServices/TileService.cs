/*
 * Updates the application's badge and medium tile together on each call, building the notification
 * XML with LINQ to XML.
 */
using System.Xml.Linq;
using Facebook.Client.Core.Infrastructure;
using Facebook.Data;
using Windows.Data.Xml.Dom;
using Windows.UI.Notifications;

namespace Facebook.Client.Core.PlatformServices
{
    /// <summary>
    /// The app's tile: its badge shows the unread count, its face the latest notification.
    /// </summary>
    internal class TileService
    {
        public TileService(ICurrentUser currentUser, SettingsService settings, ILocator locator)
        {
        }

        public void ShowUnread(int unreadCount, string latestText)
        {
            // Zero or a negative count clears the badge instead of showing a number.
            if (unreadCount > 0)
            {
                BadgeUpdateManager.CreateBadgeUpdaterForApplication().Update(new BadgeNotification(Xml(new XElement("badge", new XAttribute("value", unreadCount)))));
            }
            else
            {
                BadgeUpdateManager.CreateBadgeUpdaterForApplication().Clear();
            }

            // Yields <tile><visual><binding
            // template="TileMedium"><text>…</text></binding></visual></tile>; XElement escapes the
            // text, so markup in latestText stays literal.
            XElement tile = new XElement("tile", new XElement("visual", new XElement("binding", new XAttribute("template", "TileMedium"), new XElement("text", latestText))));
            TileUpdateManager.CreateTileUpdaterForApplication().Update(new TileNotification(Xml(tile)));
        }

        /// <summary>
        /// Goes through a string because the notification classes take a Windows XmlDocument.
        /// </summary>
        private static XmlDocument Xml(XElement content)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(content.ToString());
            return document;
        }
    }
}
