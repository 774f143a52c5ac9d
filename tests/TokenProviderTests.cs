/*
 * Runs the silent token entry point through the host with token requests from another app and
 * reads the reports it files with the system store. SignedIn signs in with token tok1 and adds a
 * web account for user 100. When given an answer, it writes that answer as the reply of the oauth
 * authorize_app endpoint, and null leaves that endpoint with no answer. Reports returns the stored
 * reports in run order, so each test indexes them by the order of its host calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Windows;
using Windows.Security.Authentication.Web.Provider;
using Windows.Security.Credentials;
using Xunit;

namespace Facebook.Tests
{
    /// <summary>
    /// Silent token requests of other apps, as Windows starts the account provider's entry point.
    /// </summary>
    public class TokenProviderTests
    {
        private const string Task = "Facebook.BackgroundTasks.GetTokenSilently";

        private static async Task<HostRun> SignedIn(string answer)
        {
            HostRun run = new HostRun();
            await run.Host("signin", "100", "Ann Lee", "tok1");
            WebAccountManager.AddAccount(new WebAccount { Id = "100", UserName = "Ann Lee" });
            Directory.CreateDirectory(Path.Combine(run.Data, "v2.2", "oauth"));
            if (answer != null)
            {
                File.WriteAllText(Path.Combine(run.Data, "v2.2", "oauth", "authorize_app.json"), answer);
            }

            return run;
        }

        private static List<WebAccountProviderReport> Reports()
        {
            return SystemStore.Read<List<WebAccountProviderReport>>("WebAccountProviderReports");
        }

        [Fact]
        public async Task AGrantedTokenIsReportedWithTheMatchingAccount()
        {
            using (HostRun run = await SignedIn("{\"access_token\":\"client-token-1\",\"expires_in\":5184000}"))
            {
                await run.Host("run", Task, "--api", run.Data, "--token-request", "app123", "--scope", "public_profile", "--account", "100");
                // The second request names account 999, which no added account matches, so the
                // token comes back with no account.
                await run.Host("run", Task, "--api", run.Data, "--token-request", "app123", "--account", "999");

                Assert.Contains("access_token=tok1 body", run.RequestsLog);
                // The app's client id, scope and ms-app redirect URI go to authorize_app
                // form-encoded, sent with the signed-in token tok1.
                Assert.Contains("client_id=app123&scope=public_profile&redirect_uri=ms-app%3A%2F%2Fapp123%2F", run.RequestsLog);
                WebAccountProviderReport matched = Reports()[0];
                Assert.Equal("Completed", matched.Report);
                Assert.Equal(new[] { "token client-token-1, account 100, WebAccountSelectionOption=Default" }, matched.Responses);
                // expires_in of 5184000 seconds is 60 days, so the cache expiry lands just under
                // 60 days from now.
                Assert.InRange(matched.CacheExpirationTime - DateTimeOffset.Now, TimeSpan.FromDays(59.9), TimeSpan.FromDays(60));
                Assert.Contains("\"100\": \"IdAndProperties ms-app://app123/\"", File.ReadAllText(SystemStore.PathOf("WebAccountViews")));
                Assert.Equal(new[] { "token client-token-1, account none, WebAccountSelectionOption=Default" }, Reports()[1].Responses);
            }
        }

        [Fact]
        public async Task ARefusalOrNoAnswerAsksForTheUserAndAnUnreadableSessionIsAnError()
        {
            using (HostRun run = await SignedIn("{\"error\":{\"message\":\"interaction_required\"}}"))
            {
                await run.Host("run", Task, "--api", run.Data, "--token-request", "app123");
                File.Delete(Path.Combine(run.Data, "v2.2", "oauth", "authorize_app.json"));
                // With the answer file removed the request gets no answer, which is also reported
                // as needing the user.
                await run.Host("run", Task, "--api", run.Data, "--token-request", "app123");
                // An empty JSON object in place of the session makes reading it fail, which is
                // reported as error 101.
                File.WriteAllText(Path.Combine(run.Folder, "AppData", "LocalState", "userSettings.v2.dat"), "{}");
                await run.Host("run", Task, "--api", run.Data, "--token-request", "app123");

                Assert.Equal(new[] { "UserInteractionRequired", "UserInteractionRequired" }, Reports().GetRange(0, 2).ConvertAll(r => r.Report));
                Assert.StartsWith("Error 101: Runtime exception:", Reports()[2].Report);
            }
        }

        [Fact]
        public async Task DeletingAnAccountReportsNothing()
        {
            using (HostRun run = await SignedIn(null))
            {
                string output = await run.Host("run", Task, "--delete-account");

                Assert.Contains("Deferral completed", output);
                Assert.Empty(Reports());
            }
        }
    }
}
