using System;
using System.Collections.Generic;
using System.Text;
using Facebook.Data;

namespace Facebook.Data.Api
{
    /// <summary>
    /// Builds the addresses of API calls: under the API_BASE_URI setting, carrying the current
    /// user's access token.
    /// </summary>
    internal class ApiCore
    {
        private const string DefaultBaseUri = "https://graph.facebook.com/";

        private readonly ICurrentUser currentUser;

        public ApiCore(ICurrentUser currentUser)
        {
            this.currentUser = currentUser;
        }

        /// <summary>
        /// The FQL endpoint, for queries sent in the body of a POST.
        /// </summary>
        public Uri CreateFQLUriForSendingInBody()
        {
            return this.CreateUri("fql", null, null);
        }

        /// <summary>
        /// The address of a path (which may carry a query already) under the given API version.
        /// </summary>
        public Uri CreateUri(string path, IDictionary<string, string> parameters, string version)
        {
            string baseUri = Environment.GetEnvironmentVariable("API_BASE_URI") ?? DefaultBaseUri;
            StringBuilder address = new StringBuilder(baseUri.TrimEnd('/')).Append('/');
            if (!string.IsNullOrEmpty(version))
            {
                address.Append(version).Append('/');
            }

            address.Append(path).Append(path.Contains("?") ? '&' : '?');
            foreach (KeyValuePair<string, string> parameter in parameters ?? new Dictionary<string, string>())
            {
                address.Append(Uri.EscapeDataString(parameter.Key)).Append('=').Append(Uri.EscapeDataString(parameter.Value)).Append('&');
            }

            address.Append("access_token=").Append(Uri.EscapeDataString(this.currentUser.UserSettings.AccessToken ?? string.Empty));
            return new Uri(address.ToString());
        }
    }
}
