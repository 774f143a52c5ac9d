/*
 * Builds a POST for a Graph API path: the form becomes a key=value body joined with &, with each
 * value URL-encoded and each key sent as given.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;

namespace Facebook.Data.Api.Requests
{
    /// <summary>
    /// Posts a form to a Graph API path.
    /// </summary>
    internal class GraphPostRequest : RestUpdateBase<JObject>
    {
        public GraphPostRequest(ApiCore apiBase, string path, IDictionary<string, string> form)
        {
            this.SetBody(string.Join("&", form.Select(f => f.Key + "=" + WebUtility.UrlEncode(f.Value))));
            Query = apiBase.CreateUri(path, null, "v2.2");
        }
    }
}
