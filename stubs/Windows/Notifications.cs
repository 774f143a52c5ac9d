// Stands in for Windows.UI.Notifications and Windows.Data.Xml.Dom of the Windows Runtime: toast
// templates and the toasts shown, the tile and its badge, kept in the System store (Toasts, Tile,
// Badge), over System.Xml.
namespace Windows.Data.Xml.Dom
{
    public interface IXmlNode
    {
        string InnerText { get; set; }

        IXmlNode AppendChild(IXmlNode newChild);
    }

    public abstract class XmlNodeBase : IXmlNode
    {
        internal XmlNodeBase(global::System.Xml.XmlNode node)
        {
            this.Node = node;
        }

        internal global::System.Xml.XmlNode Node { get; private set; }

        public string InnerText
        {
            get { return this.Node.InnerText; }
            set { this.Node.InnerText = value; }
        }

        public IXmlNode AppendChild(IXmlNode newChild)
        {
            this.Node.AppendChild(((XmlNodeBase)newChild).Node);
            return newChild;
        }

        internal static IXmlNode Wrap(global::System.Xml.XmlNode node)
        {
            // This stub returns every node that is not an element as XmlText, attributes and
            // comments included; Windows returns the matching node type, such as XmlAttribute for
            // an attribute selected through SelectSingleNode.
            return node == null ? null : node is global::System.Xml.XmlElement element ? new XmlElement(element) : new XmlText(node);
        }
    }

    public sealed class XmlElement : XmlNodeBase
    {
        internal XmlElement(global::System.Xml.XmlElement element)
            : base(element)
        {
        }

        public void SetAttribute(string attributeName, string attributeValue)
        {
            ((global::System.Xml.XmlElement)this.Node).SetAttribute(attributeName, attributeValue);
        }
    }

    public sealed class XmlText : XmlNodeBase
    {
        internal XmlText(global::System.Xml.XmlNode node)
            : base(node)
        {
        }
    }

    public sealed class XmlNodeList
    {
        private readonly global::System.Xml.XmlNodeList nodes;

        internal XmlNodeList(global::System.Xml.XmlNodeList nodes)
        {
            this.nodes = nodes;
        }

        public IXmlNode this[int index]
        {
            get { return XmlNodeBase.Wrap(this.nodes[index]); }
        }
    }

    public sealed class XmlDocument : XmlNodeBase
    {
        public XmlDocument()
            : base(new global::System.Xml.XmlDocument())
        {
        }

        private global::System.Xml.XmlDocument Document
        {
            get { return (global::System.Xml.XmlDocument)this.Node; }
        }

        public void LoadXml(string xml)
        {
            this.Document.LoadXml(xml);
        }

        public string GetXml()
        {
            return this.Document.OuterXml;
        }

        public XmlNodeList GetElementsByTagName(string tagName)
        {
            return new XmlNodeList(this.Document.GetElementsByTagName(tagName));
        }

        public XmlText CreateTextNode(string data)
        {
            return new XmlText(this.Document.CreateTextNode(data));
        }

        public IXmlNode SelectSingleNode(string xpath)
        {
            return Wrap(this.Document.SelectSingleNode(xpath));
        }
    }
}

namespace Windows.UI.Notifications
{
    using global::System;
    using global::System.Collections.Generic;
    using Windows.Data.Xml.Dom;
    using Windows.Foundation.Collections;

    public enum ToastTemplateType
    {
        ToastImageAndText01 = 0,
    }

    public sealed class ToastNotification
    {
        public ToastNotification(XmlDocument content)
        {
            this.Content = content;
        }

        public XmlDocument Content { get; private set; }

        public string Tag { get; set; }
    }

    /// <summary>A toast as the System store keeps it.</summary>
    public sealed class ShownToast
    {
        public DateTimeOffset Shown { get; set; }

        public string Tag { get; set; }

        public string Xml { get; set; }
    }

    public sealed class ToastNotifier
    {
        internal const string Store = "Toasts";

        internal ToastNotifier()
        {
        }

        public void Show(ToastNotification notification)
        {
            ShownToast shown = new ShownToast { Shown = DateTimeOffset.Now, Tag = notification.Tag, Xml = notification.Content.GetXml() };
            SystemStore.Update<List<ShownToast>>(Store, toasts => toasts.Add(shown));
        }
    }

    public static class ToastNotificationManager
    {
        public static ToastNotifier CreateToastNotifier()
        {
            return new ToastNotifier();
        }

        public static XmlDocument GetTemplateContent(ToastTemplateType type)
        {
            XmlDocument content = new XmlDocument();
            content.LoadXml($"<toast><visual><binding template=\"{type}\"><image id=\"1\" src=\"\"/><text id=\"1\"></text></binding></visual></toast>");
            return content;
        }

        /// <summary>The toasts shown so far.</summary>
        public static List<ShownToast> ReadShownToasts()
        {
            return SystemStore.Read<List<ShownToast>>(ToastNotifier.Store);
        }
    }

    public sealed class BadgeNotification
    {
        public BadgeNotification(XmlDocument content)
        {
            this.Content = content;
        }

        public XmlDocument Content { get; private set; }
    }

    public sealed class BadgeUpdater
    {
        internal BadgeUpdater()
        {
        }

        public void Update(BadgeNotification notification)
        {
            SystemStore.Update<Dictionary<string, string>>("Badge", badge => badge["Xml"] = notification.Content.GetXml());
        }

        public void Clear()
        {
            SystemStore.Update<Dictionary<string, string>>("Badge", badge => badge.Clear());
        }
    }

    public static class BadgeUpdateManager
    {
        public static BadgeUpdater CreateBadgeUpdaterForApplication()
        {
            return new BadgeUpdater();
        }
    }

    public sealed class TileNotification
    {
        public TileNotification(XmlDocument content)
        {
            this.Content = content;
        }

        public XmlDocument Content { get; private set; }
    }

    public sealed class TileUpdater
    {
        internal TileUpdater()
        {
        }

        public void Update(TileNotification notification)
        {
            SystemStore.Update<Dictionary<string, string>>("Tile", tile => tile["Xml"] = notification.Content.GetXml());
        }
    }

    public static class TileUpdateManager
    {
        public static TileUpdater CreateTileUpdaterForApplication()
        {
            return new TileUpdater();
        }
    }

    public sealed class ToastNotificationActionTriggerDetail
    {
        public ToastNotificationActionTriggerDetail(string argument, ValueSet userInput)
        {
            this.Argument = argument;
            this.UserInput = userInput;
        }

        public string Argument { get; private set; }

        public ValueSet UserInput { get; private set; }
    }
}
