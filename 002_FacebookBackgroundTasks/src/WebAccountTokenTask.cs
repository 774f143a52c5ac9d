/*
 * Answers web account provider requests in the background. On a silent-token request, it loads the
 * stored user session and asks an authorization helper for a token. It then reports back to the
 * operation: a token response, a need for user interaction, or an error. Run picks the handler
 * from the operation kind and holds a deferral until the work ends. HandleGetTokenSilently also
 * chooses which provider account the token is tied to.
 */
using Facebook.BackgroundTasks.Infrastructure;
using Facebook.Client.Core;
using Facebook.Client.Core.Helpers;
using Facebook.Client.Core.PlatformServices;
using Facebook.Core;
using Facebook.Core.Helpers;
using Facebook.Core.Logging;
using Facebook.Data;
using Facebook.Data.Models;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using Windows.ApplicationModel.Background;
using Windows.Security.Authentication.Web.Core;
using Windows.Security.Authentication.Web.Provider;
using Windows.Security.Credentials;

namespace Facebook.BackgroundTasks
{
    internal sealed class WebAccountTokenTask : IBackgroundTask
    {
        /// <summary>
        /// The Unix epoch in UTC, the base for the seconds count below.
        /// </summary>
        private DateTime unixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Returns whole and fractional seconds since the epoch as text in the current culture's
        /// number format.
        /// </summary>
        public string ConvertDateTimeToUnitEpoch()
        {
            return (DateTime.UtcNow - unixEpoch).TotalSeconds.ToString();
        }

        public async void Run(IBackgroundTaskInstance taskInstance)
        {
            // Analytics is initialized first so that it is active before any request is handled.
            BackgroundAnalyticsService.InitializeBackgroundAnalytics("Get Token Silently");
            BackgroundTaskDeferral deferral = null;
            try
            {
                try
                {
                    // The deferral keeps the task alive across the awaits; the finally block
                    // completes it on every path, including when an exception is caught.
                    deferral = taskInstance.GetDeferral();
                    // The cast uses as, so a trigger of another kind yields null and the task does
                    // nothing.
                    var request = taskInstance.TriggerDetails as WebAccountProviderTriggerDetails;

                    if (request != null)
                    {
                        switch (request.Operation.Kind)
                        {
                            case WebAccountProviderOperationKind.DeleteAccount:
                                break;
                            case WebAccountProviderOperationKind.GetTokenSilently:
                                await HandleGetTokenSilently(request.Operation).ConfigureAwait(false);
                                break;
                            default:
                                deferral.Complete();
                                break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // After logging, the error is reported to the operation with code 101 only
                    // when it is a silent-token operation. The null-conditional chain makes this a
                    // no-op otherwise.
                    Log.HandledException(LogArea.BackgroundTasks, ex, "Token request failed", "Run");
                    ((taskInstance.TriggerDetails as WebAccountProviderTriggerDetails)?.Operation as WebAccountProviderGetTokenSilentOperation)?.ReportError(new WebProviderError(101, "Runtime exception:" + ex.ToString()));
                }
            }
            finally
            {
                if (deferral != null)
                {
                    deferral.Complete();
                }
            }
        }

        private async Task HandleGetTokenSilently(IWebAccountProviderOperation operation)
        {
            // A direct cast, which is valid because Run only calls this for the GetTokenSilently
            // kind.
            var tokenOperation = (WebAccountProviderGetTokenSilentOperation)operation;
            var webProviderTokenRequest = tokenOperation.ProviderRequest;
            var tokenRequest = webProviderTokenRequest.ClientRequest;
            var accountSelection = webProviderTokenRequest.WebAccountSelectionOptions;

            // The session is read through a storage service that has no current user. A second
            // storage service is then built around the user from that session, so this order is
            // required.
            var userSettings = await SessionStorageHelper.ReadUserSessionFromStorage(new AppDataStorageService(null, null)).ConfigureAwait(false);
            ICurrentUser currentUser = new CurrentUser() { UserSettings = userSettings };
            IStorageService storageService = new AppDataStorageService(null, currentUser);
            var app = new AuthorizeAppHelper(storageService);

            // The authorization runs on the thread pool and is awaited, so the deferral in Run
            // stays held until a result is reported.
            await Task.Run(async () =>
            {
                var result = await app.AuthorizeAppRequest(webProviderTokenRequest).ConfigureAwait(false);

                // No authorization result, or one without a token, means the token cannot be
                // obtained silently, so the caller is told to ask the user instead.
                if (result == null || !result.ContainsKey("access_token"))
                    tokenOperation.ReportUserInteractionRequired();

                if (result != null && result.ContainsKey("access_token"))
                {
                    try
                    {
                        var accessToken = result["access_token"];
                        var targetAccounts = webProviderTokenRequest.WebAccounts;
                        WebAccount account = null;
                        var accounts = await WebAccountManager.FindAllProviderWebAccountsAsync();
                        // Account choice: if the request names exactly one account, the provider
                        // account with the same Id is used, or none if no Id matches. Otherwise
                        // the first provider account is used. For example, a request naming two
                        // accounts gets the first provider account.
                        if (accounts.Count >= 1)
                        {
                            if (targetAccounts.Count == 1)
                            {
                                foreach (var acct in accounts)
                                    if (acct.Id == targetAccounts[0].Id)
                                    {
                                        account = acct;
                                        break; // Account found.
                                    }
                            }
                            else
                                account = accounts[0];
                        }
                        if (account != null)
                        {
                            // Records a view of the account's id and properties for the calling
                            // app's callback URI before returning the token.
                            await WebAccountManager.SetViewAsync(account, new WebAccountClientView(WebAccountClientViewType.IdAndProperties, tokenOperation.ProviderRequest.ApplicationCallbackUri));
                            // Each response carries the request's account selection option as a
                            // property.
                            tokenOperation.ProviderResponses.Add(new WebProviderTokenResponse(new WebTokenResponse(accessToken, account) { Properties = { { "WebAccountSelectionOption", accountSelection.ToString() } } }));
                        }
                        else
                        {
                            // Without a chosen account, the token response is not tied to any web
                            // account.
                            tokenOperation.ProviderResponses.Add(new WebProviderTokenResponse(new WebTokenResponse(accessToken) { Properties = { { "WebAccountSelectionOption", accountSelection.ToString() } } }));
                        }
                        if (tokenOperation != null)
                        {
                            // Lets the caller cache the response for 60 days from now before
                            // completing.
                            tokenOperation.CacheExpirationTime = DateTimeOffset.Now.AddDays(60);
                            tokenOperation.ReportCompleted();
                        }
                    }

                    catch (Exception ex)
                    {
                        // A failure while building the response is reported as error 101 with the
                        // exception text.
                        if (tokenOperation != null)
                        {
                            tokenOperation.ReportError(new WebProviderError(101, "Runtime exception:" + ex.ToString()));
                        }
                    }
                }
            });
        }

        /// <summary>
        /// URL-encodes each key and value, joins them as key=value pairs ending in an ampersand,
        /// and then trims the trailing one. For example, {a: "b c"} gives "a=b+c", and an empty
        /// dictionary gives an empty string.
        /// </summary>
        private string DictionaryToQueryString(IDictionary<string, string> postVariables)
        {
            string content = string.Empty;
            foreach (KeyValuePair<string, string> keyValuePair in postVariables)
            {
                content += WebUtility.UrlEncode(keyValuePair.Key) + "=" + WebUtility.UrlEncode(keyValuePair.Value) + "&";
            }
            return content.TrimEnd('&');
        }
    }
}
