/*
 * Fills the Windows social info provider's home feed, contact feeds and dashboard from the social
 * API. UpdateWhatsNew fetches one page of posts and folds parent and reference post pairs together
 * with ProcessModelsForParentPosts. BuildPost then picks a builder for each post, and the built
 * items are committed through a SocialFeedUpdater. A paging token for each owner, kept in the
 * "SocialFeedSettings" file through FileService, links the calls: a top load clears it, each page
 * saves it, and a later fetchMore call reads it back. UpdateContactDashboard works on its own and
 * commits one dashboard item from the user's current status.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Windows.ApplicationModel;
using Windows.ApplicationModel.SocialInfo;
using Windows.ApplicationModel.SocialInfo.Provider;
using Facebook.Core;
using Facebook.Core.Protocol;
using Facebook.Data.Api;
using Facebook.Data.Models;
using Facebook.SocialIntegration;
using Facebook.SocialIntegration.FeedItemBuilders;

namespace Facebook.Client.Core.PlatformServices
{
    internal class SocialIntegrationService
    {
        private readonly SocialIntegrationApi socialApi;

        private readonly FileService fileService;

        /// <summary>
        /// Read and written as a whole file. Keys are owner remote ids, and each value is the token
        /// saved from the last item of that owner's most recent page.
        /// </summary>
        private class SocialIntegrationSettings
        {
            public SocialIntegrationSettings()
            {
                this.LastViewTimeTokens = new Dictionary<string, string>();
            }

            public Dictionary<string, string> LastViewTimeTokens { get; set; }
        }

        public SocialIntegrationService(FileService fileService, SocialIntegrationApi socialApi)
        {
            this.fileService = fileService;
            this.socialApi = socialApi;
        }
        
        /// <summary>
        /// With fetchMore false, the call loads from the top with an empty token and replaces the
        /// feed. With fetchMore true, it loads downward from the stored token and appends.
        /// primaryFeed chooses between the most recent feed, shown as HomeFeed, and the owner's
        /// wall, shown as a ContactFeed. If there is no response, nothing is written to the feed.
        /// </summary>
        public async Task UpdateWhatsNew(string ownerRemoteId, bool fetchMore, bool primaryFeed = true)
        {
            var loadDirection = fetchMore ? FeedLoadDirection.Downward : FeedLoadDirection.Top;
            
            if(!fetchMore)
            {
                // The token is cleared before the request, so even if this request fails, a later
                // fetchMore call starts with an empty token.
                await this.ClearLastViewToken(ownerRemoteId);
            }

            var lastViewToken = fetchMore ? await this.GetLastViewTimeToken(ownerRemoteId) : string.Empty;
            
            ApiResponse<NewsFeedResponse> feed = primaryFeed ? await this.socialApi.GetMostRecentFeed(lastViewToken, loadDirection)
                : await this.socialApi.GetUserWallFeed(FbId.Create(ownerRemoteId), lastViewToken, loadDirection);

            if (feed != null && feed.HasResponse)
            {
                var feedStore =
                    await
                        SocialInfoProviderManager.CreateSocialFeedUpdaterAsync(primaryFeed ? SocialFeedKind.HomeFeed : SocialFeedKind.ContactFeed,
                            fetchMore ? SocialFeedUpdateMode.Append : SocialFeedUpdateMode.Replace, ownerRemoteId);

                // If Feed or Users is null, no items are added, but the updater below is still
                // committed.
                if (feed.Response.Feed != null && feed.Response.Users != null)
                {
                    var newsFeed = feed.Response.Feed;
                    // This must run before the last item is read and before items are built. It
                    // removes entries, so the token comes from the last post that remains.
                    this.ProcessModelsForParentPosts(newsFeed);

                    var feedItem = newsFeed.LastOrDefault();
                    if (feedItem != null)
                    {
                        // The home feed pages by ViewTimePosition and the wall pages by
                        // EpochCreatedTime. The token is saved before the commit, and the catch
                        // below sets it back if the commit fails.
                        await this.SaveLastViewTimeToken(ownerRemoteId, primaryFeed ? feedItem.ViewTimePosition : feedItem.EpochCreatedTime);
                    }
                    
                    foreach (var item in newsFeed)
                    {
                        var post = this.BuildPost(ownerRemoteId, feed, feedStore, item);

                        if (post != null)
                        {
                            // A failure in one post's content is logged and does not stop the
                            // loop. That post is then kept or skipped by IsValid.
                            try
                            {
                                post.BuildContent();
                            }
                            catch (Exception ex)
                            {
                                Debug.WriteLine("SocialIntegrationService:UpdateWhatsNew: Error building post:{0}", ex);
                            }

                            if (post.IsValid)
                            {
                                feedStore.Items.Add(post.SocialContent);
                            }
                        }
                    }

                    newsFeed = null;
                }

                try
                {
                    // A failed commit is logged and the saved token is set back, so the next fetch
                    // asks for this page again.
                    await feedStore.CommitAsync();
                }
                catch (Exception ex)
                {
                    Debug.WriteLine("SocialIntegrationService:UpdateWhatsNew: Error committing WhatsNew Feed:{0}", ex);
                    // On a top load, lastViewToken is empty, so this leaves the same cleared state
                    // as before the request.
                    await this.SaveLastViewTimeToken(ownerRemoteId, lastViewToken);
                }

                feedStore = null;
            }
        }

        /// <summary>
        /// Title and message rules. With no Message, Story becomes the title and Name the message.
        /// With a Message, Story becomes the title, or Name if Story is empty, and Message becomes
        /// the message. For example, Message "m", Story empty and Name "n" give title "n" and
        /// message "m".
        /// </summary>
        public async Task UpdateContactDashboard(string ownerRemoteId)
        {
            ApiResponse<UserStatus> feed = await this.socialApi.GetUserStatus(FbId.Create(ownerRemoteId));
            if (feed != null && feed.HasResponse && feed.Response != null)
            {
                var viewModel = feed.Response;

                string title = string.Empty;
                string description = string.Empty;

                if (string.IsNullOrEmpty(viewModel.Message))
                {
                    // If there is no message then use Story as the title and Name as the description
                    title = viewModel.Story != null ? viewModel.Story : string.Empty;
                    description = viewModel.Name != null ? viewModel.Name : string.Empty;
                }
                else
                {
                    // If there is a message then give preference to story, if story is not there then Title
                    if (!string.IsNullOrEmpty(viewModel.Story))
                    {
                        title = viewModel.Story;
                    }
                    else if (!string.IsNullOrEmpty(viewModel.Name))
                    {
                        title = viewModel.Name;
                    }

                    description = viewModel.Message;
                }

                // When both strings are empty, no dashboard updater is created and nothing is
                // committed.
                if (!string.IsNullOrEmpty(title) || !string.IsNullOrEmpty(description))
                {
                    var dashboardUpdater = await SocialInfoProviderManager.CreateDashboardItemUpdaterAsync(ownerRemoteId);

                    dashboardUpdater.Content.Title = title;
                    dashboardUpdater.Content.Message = description;

                    // A URL status with a link opens that link. Every other status opens a
                    // protocol link to the post detail, built from ModelIdentifier.Value.
                    if (viewModel.Type == StatusType.URL && viewModel.Link != null)
                    {
                        dashboardUpdater.TargetUri = new System.Uri(viewModel.Link);
                    }
                    else
                    {
                        dashboardUpdater.TargetUri = ProtocolLinkBuilder.BuildProtocolLinkPostDetail(viewModel.ModelIdentifier.Value);
                    }

                    // A missing UpdatedTime falls back to the local current time.
                    dashboardUpdater.Timestamp = (viewModel.UpdatedTime ?? DateTime.Now);

                    await dashboardUpdater.CommitAsync();
                }

                title = null;
                description = null;
                viewModel = null;
            }
        }

        /// <summary>
        /// Finds the post's author in the response's Users by ActorId. Returns null when there is
        /// no author or the display type is not handled, and UpdateWhatsNew then skips the post.
        /// Status, Text, PhotoAlbum and ProfileUpdate all use the text builder.
        /// </summary>
        private IFeedItemBuilder BuildPost(string ownerId, ApiResponse<NewsFeedResponse> feed, SocialFeedUpdater feedStore, Post feedItem)
        {
            IFeedItemBuilder builder = null;
            Profile user = null;

            try
            {
                user = feed.Response.Users.FirstOrDefault(u => u.ModelIdentifier == feedItem.ActorId);

                if (user != null)
                {
                    var displayType = feedItem.GetDisplayType();

                    switch (displayType)
                    {
                        case PostDisplayType.Status:
                        case PostDisplayType.Text:
                            builder = new TextFeedItemBuilder(feedItem, user);
                            break;
                        case PostDisplayType.Photo:
                            builder = new PhotoFeedItemBuilder(feedItem, user);
                            break;
                        case PostDisplayType.AttachedLink:
                        case PostDisplayType.LinkShare:
                            builder = new AttachedLinkFeedItemBuilder(feedItem, user);
                            break;
                        case PostDisplayType.Video:
                            builder = new VideoFeedItemBuilder(feedItem, user);
                            break;
                        case PostDisplayType.Check_in:
                            // A check-in with no Places list, or with no place matching PlaceId,
                            // still gets a builder with a null place.
                            Place place = null;
                            if (feed.Response.Places != null)
                            {
                                place = feed.Response.Places.FirstOrDefault(p => p.ModelIdentifier == feedItem.PlaceId);
                            }

                            builder = new CheckinFeedItemBuilder(feedItem, user, place);
                            break;
                        case PostDisplayType.PhotoAlbum:
                        case PostDisplayType.ProfileUpdate:
                            builder = new TextFeedItemBuilder(feedItem, user);
                            break;
                        default:
                            // do nothing
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                // An error item is built only when the package display name, lowercased, contains
                // "alpha" or "internal". In any other package, builder stays null and the failing
                // post is skipped. If the failure came before the author was found, the owner id
                // stands in for the name.
                String packageName = Package.Current.DisplayName.ToLowerInvariant();
                if (packageName.Contains("alpha") || packageName.Contains("internal"))
                {
                    String ownerName = user == null ? ownerId : user.Name;
                    builder = new ErrorFeedItemBuilder(feedItem, ownerName, e, ownerId);
                }
            }

            return builder;
        }

        private async Task ClearLastViewToken(string ownerRemoteId)
        {
            await this.SaveLastViewTimeToken(ownerRemoteId, string.Empty);
        }

        /// <summary>
        /// Walks adjacent pairs and collects posts to drop, then removes them after the loop so the
        /// indexes stay valid. When item i's ParentPostId equals the id of item i+1, one of the two
        /// is dropped and the scan moves past both. For example, in [A(parent B, with text), B, C],
        /// B takes A's EpochCreatedTime and A is dropped, leaving [B, C].
        /// </summary>
        private void ProcessModelsForParentPosts(IList<Post> newsFeed)
        {
            var fetchedPosts = new List<Post>();
            for (var i = 0; i < newsFeed.Count; i++)
            {
                var feedItem = newsFeed[i];

                // This guard keeps newsFeed[i + 1] inside the list.
                if (i < newsFeed.Count - 1)
                {
                    if (feedItem.ParentPostId == newsFeed[i + 1].ModelIdentifier.Value)
                    {
                        // Consider default items like New post on some profiles added to a new post as having parent post but have no text, we should not consider these posts as the referenced posts
                        if (string.IsNullOrEmpty(feedItem.Description) && feedItem.Attachment != null)
                        {
                            fetchedPosts.Add(newsFeed[i + 1]);
                            i++;
                            continue;
                        }

                        // We dont need to show separate posts if a post came with a parent post, e.g profile photo updates like
                        // "updated her cover photo": This comes as a separate post followed by the post "added a new photo"
                        // In such cases we want to display it as a single post with reference to new photo, so update epochTime and set the references null, remove the parent ref post
                        newsFeed[i + 1].EpochCreatedTime = feedItem.EpochCreatedTime;
                        fetchedPosts.Add(feedItem);
                        i++;
                        continue;
                    }
                }

                // If there are cases where the parent post has come but not the followed reference post
                if (i == newsFeed.Count - 1 && !string.IsNullOrWhiteSpace(feedItem.ParentPostId))
                {
                    fetchedPosts.Add(feedItem);
                }
            }

            foreach (var fetchedPost in fetchedPosts)
            {
                newsFeed.Remove(fetchedPost);
            }
        }

        /// <summary>
        /// Reads the file, changes one owner's entry and writes the whole file back. When ReadFile
        /// returns null, it starts from empty settings. Any earlier token for the owner is
        /// overwritten.
        /// </summary>
        private async Task SaveLastViewTimeToken(string ownerRemoteId, string viewTimeToken)
        {
            var settings = await this.fileService.ReadFile<SocialIntegrationSettings>("SocialFeedSettings");
            if (settings == null)
            {
                settings = new SocialIntegrationSettings();
            }

            settings.LastViewTimeTokens[ownerRemoteId] = viewTimeToken;
            await this.fileService.WriteFile("SocialFeedSettings", settings);
        }

        /// <summary>
        /// Returns an empty string when the file is missing, the owner has no entry, or the stored
        /// value is null.
        /// </summary>
        private async Task<string> GetLastViewTimeToken(string ownerRemoteId)
        {
            var settings = await this.fileService.ReadFile<SocialIntegrationSettings>("SocialFeedSettings");
            if (settings != null && settings.LastViewTimeTokens.ContainsKey(ownerRemoteId))
            {
                return settings.LastViewTimeTokens[ownerRemoteId] ?? string.Empty;
            }

            return string.Empty;
        }
    }
}
