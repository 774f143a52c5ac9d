// Stands in for Windows.Security.Credentials and Windows.Security.Authentication.Web.Core and
// .Provider of the Windows Runtime: the account provider's operations, whose reports are kept in
// the System store (WebAccountProviderReports), and the provider's accounts (WebAccounts).
namespace Windows.Security.Credentials
{
    public sealed class WebAccount
    {
        public string Id { get; set; }

        public string UserName { get; set; }
    }
}

namespace Windows.Security.Authentication.Web.Core
{
    using global::System.Collections.Generic;
    using Windows.Security.Credentials;

    public sealed class WebTokenRequest
    {
        public WebTokenRequest(string clientId, string scope)
        {
            this.ClientId = clientId;
            this.Scope = scope;
        }

        public string ClientId { get; private set; }

        public string Scope { get; private set; }

        public IDictionary<string, string> Properties { get; } = new Dictionary<string, string>();
    }

    public sealed class WebTokenResponse
    {
        public WebTokenResponse(string token)
        {
            this.Token = token;
        }

        public WebTokenResponse(string token, WebAccount webAccount)
        {
            this.Token = token;
            this.WebAccount = webAccount;
        }

        public string Token { get; private set; }

        public WebAccount WebAccount { get; private set; }

        public IDictionary<string, string> Properties { get; } = new Dictionary<string, string>();
    }
}

namespace Windows.Security.Authentication.Web.Provider
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Threading.Tasks;
    using Windows.Security.Authentication.Web.Core;
    using Windows.Security.Credentials;

    public enum WebAccountProviderOperationKind
    {
        GetTokenSilently = 1,
        DeleteAccount = 4,
    }

    public enum WebAccountSelectionOptions
    {
        Default = 0,
    }

    public enum WebAccountClientViewType
    {
        IdAndProperties = 1,
    }

    public interface IWebAccountProviderOperation
    {
        WebAccountProviderOperationKind Kind { get; }
    }

    public sealed class WebAccountProviderTriggerDetails
    {
        public WebAccountProviderTriggerDetails(IWebAccountProviderOperation operation)
        {
            this.Operation = operation;
        }

        public IWebAccountProviderOperation Operation { get; private set; }
    }

    public sealed class WebAccountProviderDeleteAccountOperation : IWebAccountProviderOperation
    {
        public WebAccountProviderOperationKind Kind
        {
            get { return WebAccountProviderOperationKind.DeleteAccount; }
        }
    }

    public sealed class WebProviderTokenRequest
    {
        public WebProviderTokenRequest(WebTokenRequest clientRequest, IReadOnlyList<WebAccount> webAccounts, Uri applicationCallbackUri)
        {
            this.ClientRequest = clientRequest;
            this.WebAccounts = webAccounts;
            this.ApplicationCallbackUri = applicationCallbackUri;
        }

        public WebTokenRequest ClientRequest { get; private set; }

        public IReadOnlyList<WebAccount> WebAccounts { get; private set; }

        public WebAccountSelectionOptions WebAccountSelectionOptions { get; set; }

        public Uri ApplicationCallbackUri { get; private set; }
    }

    public sealed class WebProviderTokenResponse
    {
        public WebProviderTokenResponse(WebTokenResponse clientResponse)
        {
            this.ClientResponse = clientResponse;
        }

        public WebTokenResponse ClientResponse { get; private set; }
    }

    public sealed class WebProviderError
    {
        public WebProviderError(uint errorCode, string errorMessage)
        {
            this.ErrorCode = errorCode;
            this.ErrorMessage = errorMessage;
        }

        public uint ErrorCode { get; private set; }

        public string ErrorMessage { get; private set; }
    }

    /// <summary>A report of an operation as the System store keeps it.</summary>
    public sealed class WebAccountProviderReport
    {
        public string Report { get; set; }

        public List<string> Responses { get; set; } = new List<string>();

        public DateTimeOffset CacheExpirationTime { get; set; }
    }

    public sealed class WebAccountProviderGetTokenSilentOperation : IWebAccountProviderOperation
    {
        internal const string Store = "WebAccountProviderReports";

        /// <summary>
        /// Public here so a host can build the operation; in Windows the system creates it and
        /// hands it over in the trigger details.
        /// </summary>
        public WebAccountProviderGetTokenSilentOperation(WebProviderTokenRequest providerRequest)
        {
            this.ProviderRequest = providerRequest;
        }

        public WebAccountProviderOperationKind Kind
        {
            get { return WebAccountProviderOperationKind.GetTokenSilently; }
        }

        public WebProviderTokenRequest ProviderRequest { get; private set; }

        public IList<WebProviderTokenResponse> ProviderResponses { get; } = new List<WebProviderTokenResponse>();

        public DateTimeOffset CacheExpirationTime { get; set; }

        /// <summary>
        /// The Report methods send nothing back to a client as the Windows ones do. Each call only
        /// appends a record to the WebAccountProviderReports store, so two calls on one operation
        /// leave two records.
        /// </summary>
        public void ReportCompleted()
        {
            this.Keep("Completed");
        }

        public void ReportUserInteractionRequired()
        {
            this.Keep("UserInteractionRequired");
        }

        public void ReportError(WebProviderError value)
        {
            this.Keep($"Error {value.ErrorCode}: {value.ErrorMessage}");
        }

        /// <summary>
        /// Flattens each response into text such as "token t1, account 7, k=v", writing none where
        /// a response has no account. It copies the cache expiration time as it stands when the
        /// report is made.
        /// </summary>
        private void Keep(string report)
        {
            WebAccountProviderReport kept = new WebAccountProviderReport
            {
                Report = report,
                CacheExpirationTime = this.CacheExpirationTime,
                Responses = this.ProviderResponses.Select(r =>
                    $"token {r.ClientResponse.Token}, account {r.ClientResponse.WebAccount?.Id ?? "none"}, " +
                    string.Join(", ", r.ClientResponse.Properties.Select(p => p.Key + "=" + p.Value))).ToList()
            };
            SystemStore.Update<List<WebAccountProviderReport>>(Store, reports => reports.Add(kept));
        }
    }

    public sealed class WebAccountClientView
    {
        public WebAccountClientView(WebAccountClientViewType viewType, Uri applicationCallbackUri)
        {
            this.Type = viewType;
            this.ApplicationCallbackUri = applicationCallbackUri;
        }

        public WebAccountClientViewType Type { get; private set; }

        public Uri ApplicationCallbackUri { get; private set; }
    }

    public static class WebAccountManager
    {
        internal const string Store = "WebAccounts";

        /// <summary>
        /// Gives back the accounts added through AddAccount, or an empty list when the store file
        /// does not exist, instead of the accounts Windows keeps for the provider.
        /// </summary>
        public static Task<IReadOnlyList<WebAccount>> FindAllProviderWebAccountsAsync()
        {
            return Task.FromResult<IReadOnlyList<WebAccount>>(SystemStore.Read<List<WebAccount>>(Store));
        }

        public static Task SetViewAsync(WebAccount webAccount, WebAccountClientView view)
        {
            // Records the view only as its type and callback Uri, as text under the account Id;
            // nothing is shown to a client.
            SystemStore.Update<Dictionary<string, string>>("WebAccountViews", views => views[webAccount.Id] = $"{view.Type} {view.ApplicationCallbackUri}");
            return Task.CompletedTask;
        }

        /// <summary>What the host uses to add an account of the provider.</summary>
        public static void AddAccount(WebAccount webAccount)
        {
            SystemStore.Update<List<WebAccount>>(Store, accounts => accounts.Add(webAccount));
        }
    }
}
