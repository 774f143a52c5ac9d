using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Facebook.Client.Core.PlatformServices;
using Facebook.Data.Api;
using Facebook.Services.ApplicationServices;
using Newtonsoft.Json.Linq;
using Windows.Security.Authentication.Web.Provider;

namespace Facebook.Client.Core.Helpers
{
    /// <summary>
    /// Gets another app a token from the API server, on behalf of the signed-in user.
    /// </summary>
    internal class AuthorizeAppHelper
    {
        private readonly IStorageService storage;

        public AuthorizeAppHelper(IStorageService storage)
        {
            this.storage = storage;
        }

        /// <summary>
        /// The answer's fields (access_token and what comes with it), or null when the user has to
        /// take part: signed out, or the server refuses or does not answer.
        /// </summary>
        public async Task<Dictionary<string, string>> AuthorizeAppRequest(WebProviderTokenRequest request)
        {
            if (string.IsNullOrEmpty(this.storage.CurrentUser?.UserSettings?.AccessToken))
            {
                return null;
            }

            request.ClientRequest.Properties.TryGetValue("redirect_uri", out string redirectUri);
            FacebookApi api = new FacebookApi(new RestApiLite(new NetworkService(), null), this.storage.CurrentUser);
            ApiResponse<JObject> answer = await api.Post(
                "oauth/authorize_app",
                "client_id",
                request.ClientRequest.ClientId,
                "scope",
                request.ClientRequest.Scope ?? string.Empty,
                "redirect_uri",
                redirectUri ?? request.ApplicationCallbackUri?.ToString() ?? string.Empty).ConfigureAwait(false);
            if (answer.Response?["access_token"] == null)
            {
                return null;
            }

            return answer.Response.Properties().ToDictionary(p => p.Name, p => p.Value.ToString());
        }
    }
}
