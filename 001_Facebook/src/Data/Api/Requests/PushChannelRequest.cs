using System.Net;
using Newtonsoft.Json.Linq;

namespace Facebook.Data.Api.Requests
{
    /// <summary>
    /// Registers the app's push channel for the user, so the server sends its pushes there.
    /// </summary>
    internal class PushChannelRequest : RestUpdateBase<JObject>
    {
        public PushChannelRequest(ApiCore apiBase, string channelUri)
        {
            this.SetBody("channel_uri=" + WebUtility.UrlEncode(channelUri));
            Query = apiBase.CreateUri("me/push_channels", null, "v2.2");
        }
    }
}
