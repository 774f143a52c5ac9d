/*
 * Runs the social integration service through the host as an app service call, with the operations
 * to perform named after --appservice. It then checks the feeds, the dashboard item and the saved
 * paging tokens left in SocialInfoProviderManager and the local settings. API answers come from
 * files under run.Data: run.Serve maps a request path, or a key that HostRun.BodyKeyed builds from
 * a request's body, to one of those files. Requests built here with the shared Api must match what
 * the service sends, so their arguments (user, paging token, direction, feed type, row limit)
 * decide which page answers a follow-up operation. Output lines such as OperationResult n: 0
 * number each answered operation, and Deferral completed marks the end of a run.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Facebook.Core;
using Facebook.Data;
using Facebook.Data.Api;
using Facebook.Data.Api.Requests;
using Facebook.Data.Models;
using Facebook.SocialIntegration;
using Windows.ApplicationModel.SocialInfo;
using Windows.ApplicationModel.SocialInfo.Provider;
using Windows.Networking.Connectivity;
using Xunit;

namespace Facebook.Tests
{
    /// <summary>
    /// The social feed provider as the People app starts it: SocialIntegrationService.Run through
    /// the host, with the API stand-in answering from tests/Data.
    /// </summary>
    public class SocialFeedProviderTests
    {
        private const string Task = "Facebook.SocialIntegration.SocialIntegrationService";

        /// <summary>
        /// Only builds requests whose bodies key the served answers.
        /// </summary>
        private static readonly ApiCore Api = new ApiCore(new CurrentUser { UserSettings = new UserSettings() });

        [Fact]
        public async Task HomeFeedCommitsOneItemPerBuildablePost()
        {
            using (HostRun run = new HostRun())
            {
                run.Serve("fql.json", "home-feed.json");
                await run.Host("signin", "100", "Ann Lee", "tok1");

                string output = await run.Host("run", Task, "--appservice", "home", "--api", run.Data);

                Assert.Contains("OperationResult 1: 0", output);
                Assert.Contains("Deferral completed", output);
                Assert.Contains("access_token=tok1", run.RequestsLog);
                var feed = SocialInfoProviderManager.ReadFeed(SocialFeedKind.HomeFeed, "100");
                // Six ids come back in feed order, so posts in home-feed.json that cannot be built
                // into an item are left out rather than committed.
                Assert.Equal(new[] { "200_1", "201_2", "200_3", "201_4", "200_5", "200_7" }, feed.Select(i => i.RemoteId));
                Assert.Equal(new Uri("fb://post/200_1"), feed[0].TargetUri);
                Assert.Equal(SocialItemBadgeStyle.VisibleWithCount, feed[0].BadgeStyle);
                var photos = feed[1].Thumbnails;
                // The first of the photos gets the medium image at 720 pixels high, and the second
                // gets the small image.
                Assert.Equal(new Uri("https://img.example/9001_m.jpg"), photos[0].ImageUri);
                Assert.Equal(720u, photos[0].BitmapSize.Height);
                Assert.Equal(new Uri("https://img.example/9003_s.jpg"), photos[1].ImageUri);
                Assert.Equal(new Uri("https://news.example/article"), feed[2].SecondaryContent.TargetUri);
                Assert.Equal(new Uri("https://video.example/clip.mp4"), feed[3].SecondaryContent.TargetUri);
                Assert.Equal(new Uri("https://img.example/cafe.jpg"), feed[4].Thumbnails[0].ImageUri);
                // A post with a place gets a second thumbnail, a map image URI built from the
                // place's coordinates.
                Assert.StartsWith("https://dev.virtualearth.net/REST/v1/Imagery/Map/Road/47.6,-122.3/15", feed[4].Thumbnails[1].ImageUri.ToString());
                Assert.Equal("Bo Ray", feed[5].PrimaryContent.Title);
                // After a home load the settings store the paging token for user 100, here
                // 1700000100001, and the next more-load starts from it.
                Assert.Contains("\"100\":\"1700000100001\"", run.LocalFile("SocialFeedSettings"));
            }
        }

        [Fact]
        public async Task HomeFeedMoreAppendsThePageAfterTheSavedToken()
        {
            using (HostRun run = new HostRun())
            {
                run.Serve("fql.json", "home-feed.json");
                // This request mirrors the service's downward load after the saved token, so its
                // body picks home-feed-more.json for the home-more operation.
                var more = new NewsFeedUserRequest(Api, "100", "1700000100001", FeedLoadDirection.Downward, 1.0, FeedType.MostRecent, SocialIntegrationApi.RowLimit);
                run.Serve(HostRun.BodyKeyed("fql", more), "home-feed-more.json");
                await run.Host("signin", "100", "Ann Lee", "tok1");

                string output = await run.Host("run", Task, "--appservice", "home", "home-more", "--api", run.Data);

                Assert.Contains("OperationResult 2: 0", output);
                var feed = SocialInfoProviderManager.ReadFeed(SocialFeedKind.HomeFeed, "100");
                // The six first items plus one from the next page make seven, with the new one
                // appended at the end.
                Assert.Equal(7, feed.Count);
                Assert.Equal("201_9", feed.Last().RemoteId);
            }
        }

        [Fact]
        public async Task ContactFeedPagesTheUsersWallOnCreatedTime()
        {
            using (HostRun run = new HostRun())
            {
                // A contact feed starts with an empty token at the top of the user's wall, then
                // pages down from 1690000000, which is a created time rather than a home feed
                // token.
                var first = new NewsFeedWallRequest(Api, FbId.Create("201"), string.Empty, FeedLoadDirection.Top, 1.0, FeedType.UserWall, SocialIntegrationApi.RowLimit);
                var more = new NewsFeedWallRequest(Api, FbId.Create("201"), "1690000000", FeedLoadDirection.Downward, 1.0, FeedType.UserWall, SocialIntegrationApi.RowLimit);
                run.Serve(HostRun.BodyKeyed("fql", first), "home-feed-more.json");
                run.Serve(HostRun.BodyKeyed("fql", more), "parent-posts.json");
                await run.Host("signin", "100", "Ann Lee", "tok1");

                await run.Host("run", Task, "--appservice", "contact:201", "contact-more:201", "--api", run.Data);

                var feed = SocialInfoProviderManager.ReadFeed(SocialFeedKind.ContactFeed, "201");
                Assert.Equal(new[] { "201_9", "200_2", "200_3" }, feed.Select(i => i.RemoteId));
                // Contact operations leave the home feed untouched.
                Assert.Null(SocialInfoProviderManager.ReadFeed(SocialFeedKind.HomeFeed, "100"));
            }
        }

        [Fact]
        public async Task DashboardShowsTheLatestStatusAndTargetsItsLink()
        {
            using (HostRun run = new HostRun())
            {
                // The dashboard for user 200 reads the latest status from that user's posts
                // endpoint.
                run.Serve("v2.2/200/posts.json", "dashboard-status.json");
                await run.Host("signin", "100", "Ann Lee", "tok1");

                string output = await run.Host("run", Task, "--appservice", "dashboard:200", "--api", run.Data);

                Assert.Contains("OperationResult 1: 0", output);
                SocialDashboardItemUpdater item = SocialInfoProviderManager.ReadDashboardItem("200");
                Assert.Equal("A great read", item.Content.Title);
                Assert.Equal("Look at this", item.Content.Message);
                Assert.Equal(new Uri("https://news.example/read"), item.TargetUri);
                Assert.Equal(new DateTimeOffset(2024, 5, 1, 10, 0, 0, TimeSpan.Zero), item.Timestamp);
            }
        }

        [Fact]
        public async Task GoodByeCancellationAndAFailedOperationAllEndTheTask()
        {
            using (HostRun run = new HostRun())
            {
                // Before any sign-in the home operation fails and sends no result, yet the
                // deferral still completes.
                string failed = await run.Host("run", Task, "--appservice", "home");
                await run.Host("signin", "100", "Ann Lee", "tok1");

                // With no operation named the call only says good-bye, while --cancel-after 300
                // cancels the run instead.
                string goodBye = await run.Host("run", Task, "--appservice");
                string canceled = await run.Host("run", Task, "--appservice", "--cancel-after", "300");

                Assert.DoesNotContain("OperationResult", goodBye);
                Assert.Contains("Deferral completed", goodBye);
                Assert.Contains("Deferral completed", canceled);
                Assert.DoesNotContain("OperationResult", failed);
                Assert.Contains("Deferral completed", failed);
            }
        }

        [Fact]
        public async Task ThePlainSessionIsReadWhenNoEncryptedOneExists()
        {
            using (HostRun run = new HostRun())
            {
                run.Serve("fql.json", "home-feed-more.json");
                // Writes only the plain userSettings file, with no signin, so the service must
                // fall back to it for user 300 and token plain.
                await new FileService().WriteFile("userSettings", new UserSettings { UserId = "300", AccessToken = "plain" });

                await run.Host("run", Task, "--appservice", "home", "--api", run.Data);

                Assert.Contains("access_token=plain", run.RequestsLog);
                Assert.Single(SocialInfoProviderManager.ReadFeed(SocialFeedKind.HomeFeed, "300"));
            }
        }

        [Fact]
        public async Task TheEncryptedSessionIsReadFirst()
        {
            using (HostRun run = new HostRun())
            {
                await new FileService().WriteFile("userSettings", new UserSettings { UserId = "300", AccessToken = "plain" });
                // Signing in after the plain file exists shows that the reader prefers the session
                // written by signin over the plain one.
                await run.Host("signin", "100", "Ann Lee", "tok1");

                CurrentUser user = await new CurrentUserSettingsReader(new FileService()).ReadEncryptedUserSettings();

                Assert.Equal("100", user.UserSettings.UserId);
                Assert.Equal("Ann Lee", user.UserSettings.UserName);
                Assert.Equal("tok1", user.UserSettings.AccessToken);
            }
        }

        [Fact]
        public async Task AFeedWithoutAnswerStillSendsTheResultAndKeepsTheFeed()
        {
            using (HostRun run = new HostRun())
            {
                run.Serve("fql.json", "home-feed-more.json");
                await run.Host("signin", "100", "Ann Lee", "tok1");
                await run.Host("run", Task, "--appservice", "home", "--api", run.Data);
                // Removing fql.json makes the next request answer 404.
                File.Delete(Path.Combine(run.Data, "fql.json"));

                string output = await run.Host("run", Task, "--appservice", "home", "--api", run.Data);

                Assert.Contains("-> 404", run.RequestsLog);
                Assert.Contains("OperationResult 1: 0", output);
                // The failed load still sends result 0, and the item from the earlier run remains.
                Assert.Equal("201_9", SocialInfoProviderManager.ReadFeed(SocialFeedKind.HomeFeed, "100").Single().RemoteId);
            }
        }

        [Fact]
        public async Task WithoutNetworkNoRequestIsSentAndTheResultStillGoes()
        {
            using (HostRun run = new HostRun())
            {
                run.Serve("fql.json", "home-feed.json");
                await run.Host("signin", "100", "Ann Lee", "tok1");
                // NetworkDown is static shared state, so the finally block must reset it or later
                // tests would also run without network.
                NetworkInformation.NetworkDown = true;
                try
                {
                    string output = await run.Host("run", Task, "--appservice", "home", "--api", run.Data);

                    Assert.Contains("OperationResult 1: 0", output);
                    Assert.Equal(string.Empty, run.RequestsLog);
                    Assert.Null(SocialInfoProviderManager.ReadFeed(SocialFeedKind.HomeFeed, "100"));
                }
                finally
                {
                    NetworkInformation.NetworkDown = false;
                }
            }
        }

        [Fact]
        public async Task AParentPostWithTextGivesWayToItsParentAndAnOrphanIsDropped()
        {
            using (HostRun run = new HostRun())
            {
                run.Serve("fql.json", "parent-posts.json");
                await run.Host("signin", "100", "Ann Lee", "tok1");

                await run.Host("run", Task, "--appservice", "home", "--api", run.Data);

                var feed = SocialInfoProviderManager.ReadFeed(SocialFeedKind.HomeFeed, "100");
                Assert.Equal(new[] { "200_2", "200_3" }, feed.Select(i => i.RemoteId));
                // The first item's time, its page author and the saved token 1700000700001 all
                // come from parent-posts.json.
                Assert.Equal(DateTimeOffset.FromUnixTimeSeconds(1700000900), feed[0].Timestamp);
                Assert.Equal(new Uri("fb://profile/200?type=page"), feed[0].Author.TargetUri);
                Assert.Contains("\"100\":\"1700000700001\"", run.LocalFile("SocialFeedSettings"));
            }
        }
    }
}
