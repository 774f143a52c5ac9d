using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Facebook.Client.Core.PlatformServices;
using Windows.Security.Authentication.Web.Provider;

namespace Facebook.Client.Core.Helpers
{
    internal class AuthorizeAppHelper
    {
        public AuthorizeAppHelper(IStorageService storage)
        {
        }

        public Task<Dictionary<string, string>> AuthorizeAppRequest(WebProviderTokenRequest request)
        {
            throw new NotImplementedException();
        }
    }
}
